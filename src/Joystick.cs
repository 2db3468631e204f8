/*
 * On-screen thumb stick. It reads its rest position once, then, while dragged, moves the knob up
 * to MovementRange pixels from that point and turns the offset into a value in the unit circle.
 * Unless tilt steering is on, that value is written straight into Inputs.steer. Releasing or
 * disabling the stick recentres it and zeroes the value.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	public enum AxisOption
	{
		Both,
		OnlyHorizontal,
		OnlyVertical
	}

	public float MovementRange = 100f;

	public AxisOption axesToUse;

	public Vector2 value = Vector2.zero;

	private Vector2 startPos;

	private bool startPosSet;

	private bool skipFrame = true;

	private RectTransform rect;

	private void Start()
	{
		rect = GetComponent<RectTransform>();
	}

	private void LateUpdate()
	{
		// The rest position is captured on the second LateUpdate, not the first. Drags before that
		// measure from startPos's default of (0,0).
		if (skipFrame)
		{
			skipFrame = false;
		}
		else if (!startPosSet)
		{
			startPos = rect.position;
			startPosSet = true;
		}
	}

	public void OnDrag(PointerEventData data)
	{
		Vector2 offset = data.position - startPos;
		// Worked example: with MovementRange 100 and an offset of (300,400), the distance 500 is
		// over the range, so the offset becomes (60,80) and the value becomes (0.6,0.8).
		Vector2 clamped = offset.normalized * MovementRange;
		if (Vector2.Distance(data.position, startPos) > MovementRange)
		{
			offset = clamped;
		}
		value = offset / MovementRange;
		// With tilt steering on, the stick still moves and updates value but does not drive
		// steering.
		if (!Game.useTilt)
		{
			Inputs.steer = value;
		}
		rect.position = new Vector2(startPos.x + offset.x, startPos.y + offset.y);
	}

	public void OnPointerUp(PointerEventData data)
	{
		rect.position = startPos;
		value = Vector2.zero;
		if (!Game.useTilt)
		{
			Inputs.steer = value;
		}
	}

	public void OnPointerDown(PointerEventData data)
	{
	}

	private void Update()
	{
	}

	private void OnDisable()
	{
		value = Vector2.zero;
		if (startPosSet)
		{
			rect.position = startPos;
		}
	}
}
