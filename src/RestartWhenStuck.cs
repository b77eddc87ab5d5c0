/*
 * Moves the car back to startPosition once it has been airborne, or spinning its wheels without
 * moving, for longer than stuckTimeLimit seconds. wheels is filled only in Main, so Main must run
 * before Update.
 */
using System;
using UnityEngine;

[Serializable]
public class RestartWhenStuck : MonoBehaviour
{
	public float stuckTimeLimit = 5;
	public Transform startPosition;
	private float stuckTime = 0F;
	private Component[] wheels;

	public void Update()
	{
		// Any frame that is grounded and not stuck restarts the timer, so only an unbroken stretch
		// counts.
		if (!IsAnyWheelGrounded() || IsCarStuck())
		{
			stuckTime = (stuckTime + Time.deltaTime);
			if (stuckTime > stuckTimeLimit)
			{
				ResetCar();
				stuckTime = 0F;
			}
		}
		else
		{
			stuckTime = 0F;
		}
	}

	public bool IsCarStuck()
	{
		float rpm = 0;
		foreach (WheelCollider w in wheels)
		{
			rpm += Mathf.Abs(w.rpm);
		}
		// With no wheel colliders, this division gives NaN, and the check below then reports not
		// stuck.
		rpm /= wheels.Length;
		// Stuck means an average wheel speed above 10 rpm while the body moves slower than 0.1
		// m/s.
		bool needReset = (rpm > 10);
		if (rpm > 10)
		{
			needReset = (rigidbody.velocity.sqrMagnitude < 0.01F);
		}
		return needReset;
	}

	public bool IsAnyWheelGrounded()
	{
		foreach (WheelCollider w in wheels)
		{
			if (w.isGrounded)
			{
				return true;
			}
		}
		return false;
	}

	public void ResetCar()
	{
		transform.position = startPosition.position;
		transform.rotation = startPosition.rotation;
		rigidbody.velocity = Vector3.zero;
	}

	public void Main()
	{
		wheels = GetComponentsInChildren(typeof(WheelCollider));
	}
}
