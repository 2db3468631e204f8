/*
 * Fades and shrinks a UI Text or Image into place, starting from zero alpha and three times its
 * starting scale. The entrance lasts about a third of a second of unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITransitionEnter : MonoBehaviour {
	Vector3 scale;
	RectTransform rect;
	float percent;
	Text text;
	Image image;
	Color col;

	void Start () {
		text = GetComponent<Text>();
		image = GetComponent<Image>();
		if(text != null){
			col = text.color;
		}
		if(image != null){
			col = image.color;
		}
		rect = GetComponent<RectTransform>();
		scale = rect.localScale;
	}
	
	void Update () {
		Color newCol = new Color(col.r, col.g, col.b, Mathf.Lerp(0, col.a, percent));
		if(text != null){
			text.color = newCol;
		}
		if(image != null){
			image.color = newCol;
		}
		rect.localScale = Vector3.Lerp(scale * 3, scale, percent);
		// Unscaled time keeps the entrance running even when Time.timeScale is zero.
		percent = Mathf.MoveTowards(percent, 1, Time.unscaledDeltaTime * 3.0f);
	}
}
