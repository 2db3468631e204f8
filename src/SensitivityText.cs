/*
 * Shows Game.tiltSensitivity in the attached Text, refreshing it every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SensitivityText : MonoBehaviour {
	Text text;

	void Start () {
		text = GetComponent<Text>();
	}
	
	void Update () {
		text.text = Game.tiltSensitivity.ToString();
	}
}
