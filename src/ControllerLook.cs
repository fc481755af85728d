using UnityEngine;
using System.Collections;

/// <summary>
/// Mouse look. Pitch goes on this transform and yaw on the parent, so this object must have a
/// parent when Awake runs.
/// </summary>
public class ControllerLook : MonoBehaviour
{
	public float lookSensitivity = 0.5f;
	public float smoothing = 5;
	public Vector2 clampInDegrees = new Vector2(360, 180);

	private float sensitivity;

    private Vector2 _mouseAbsolute;
    private Vector2 _smoothMouse;

    private GameObject controller;

    private Vector2 targetDirection;
    private Vector2 targetCharacterDirection;

    void Awake ()
	{
		controller = this.transform.parent.gameObject;
		targetDirection = transform.localRotation.eulerAngles;
		targetCharacterDirection = controller.transform.localRotation.eulerAngles;

		sensitivity = lookSensitivity;
	}

	void Start ()
	{
	}

	public void LookOn()
	{
		// The old ramp is stopped by name first, so only one ramp runs; two at once would pull
		// sensitivity toward different targets.
		StopCoroutine("LookRamp");
		StartCoroutine("LookRamp", lookSensitivity);
	}

	public void LookOff()
	{
		StopCoroutine("LookRamp");
		StartCoroutine("LookRamp", 0.0f);
	}

	/// <summary>
	/// Eases sensitivity toward the target and snaps once within 0.01. LookOff ramps it to zero,
	/// which freezes the view.
	/// </summary>
	IEnumerator LookRamp(float targetSensitivity)
	{
		while (Mathf.Abs(sensitivity - targetSensitivity) > 0.01f)
		{
			sensitivity = Mathf.Lerp(sensitivity, targetSensitivity, Time.deltaTime * 5.0f);
			yield return null;
		}

		sensitivity = targetSensitivity;
	}

	void Update ()
	{
		Quaternion targetOrientation = Quaternion.Euler(targetDirection);
		Quaternion targetCharacterOrientation = Quaternion.Euler(targetCharacterDirection);
		
		// Get raw mouse input for a cleaner reading on more sensitive mice.
		var mouseDelta = new Vector2(Input.GetAxisRaw ("Mouse X"), Input.GetAxisRaw ("Mouse Y"));
		
		// Scale input against the sensitivity setting and multiply that against the smoothing value.
		mouseDelta = Vector2.Scale(mouseDelta, new Vector2(sensitivity * smoothing, sensitivity * smoothing));
		
		// Interpolate mouse movement over time to apply smoothing delta.
		_smoothMouse.x = Mathf.Lerp(_smoothMouse.x, mouseDelta.x, 1f / smoothing);
		// With smoothing 5, the input is scaled by 5 and the smoothed value moves a fifth of the
		// way toward it each frame, so the net gain stays at sensitivity. Smoothing of zero
		// divides by zero.
		_smoothMouse.y = Mathf.Lerp(_smoothMouse.y, mouseDelta.y, 1f / smoothing);
		
		// Find the absolute mouse movement value from point zero.
		_mouseAbsolute += _smoothMouse;
		
		// Clamp and apply the local x value first, so as not to be affected by world transforms.
		if (clampInDegrees.x < 360)
		{
			// A limit of 360 or more leaves that axis unbounded. A y limit of 180 keeps pitch
			// within -90..90.
			_mouseAbsolute.x = Mathf.Clamp(_mouseAbsolute.x, -clampInDegrees.x * 0.5f, clampInDegrees.x * 0.5f);
		}

		if (clampInDegrees.y < 360)
		{
			_mouseAbsolute.y = Mathf.Clamp(_mouseAbsolute.y, -clampInDegrees.y * 0.5f, clampInDegrees.y * 0.5f);
		}

		// Negated because a positive turn about the right axis pitches the view down, while
		// positive Mouse Y means up.
		transform.localRotation = Quaternion.AngleAxis(-_mouseAbsolute.y, targetOrientation * Vector3.right) * targetOrientation;

		// Then clamp and apply the y value.
		var yRotation = Quaternion.AngleAxis(_mouseAbsolute.x, Vector3.up);
		controller.transform.localRotation = yRotation * targetCharacterOrientation;
	}
}
