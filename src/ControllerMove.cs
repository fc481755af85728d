/*
 * Moves a CharacterController from the input axes, and MoveOn and MoveOff ease the speed to
 * moveSpeed or to zero and switch jumping on or off. Input and jumping apply only while grounded,
 * and in the air the last velocity carries on while gravity builds up in movement.y.
 */
using UnityEngine;
using System.Collections;

public class ControllerMove : MonoBehaviour
{
	public float moveSpeed;
	public float jumpSpeed;
	public float gravity;

	private float move;
	private float jump;
	
	private Vector3 movement;
	private CharacterController controller;

	void Awake ()
	{
		controller = GetComponent<CharacterController>();
		move = moveSpeed;
		jump = jumpSpeed;
	}

	void Start ()
	{
	}

	public void MoveOn()
	{
		StopCoroutine("MoveRamp");
		jump = jumpSpeed;
		StartCoroutine("MoveRamp", moveSpeed);
	}

	public void MoveOff() {
		StopCoroutine("MoveRamp");
		jump = 0.0f;
		StartCoroutine("MoveRamp", 0.0f);
	}

	IEnumerator MoveRamp(float targetSpeed)
	{
		// Each frame closes a fraction of deltaTime × 5 of the gap, about 8% per frame at 60 fps.
		while (Mathf.Abs(move - targetSpeed) > 0.01f)
		{
			move = Mathf.Lerp(move, targetSpeed, Time.deltaTime * 5.0f);
			yield return null;
		}

		move = targetSpeed;
	}

	void Update()
	{
		if (controller.isGrounded)
		{
			movement = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
			movement = transform.TransformDirection(movement);
			movement *= move;

			if (Input.GetButtonDown("Jump"))
			{
				movement.y = jump;
			}
		}

		movement.y -= gravity * Time.deltaTime;
		controller.Move(movement * Time.deltaTime);
	}
}
