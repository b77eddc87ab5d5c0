/*
 * Applies the motor, brake and steering values it is given to its own WheelCollider, and turns the
 * visual wheelObject to match. The mesh's starting local rotation is stored in Start, and each
 * call rebuilds the rotation from that value plus an accumulated spin.
 */
using System;
using UnityEngine;

[Serializable]
public class Wheel : MonoBehaviour
{
	public bool steerable = false;
	public bool motorised = true;
	public bool affectedByHandbrake = true;
	public Transform wheelObject;
	private Quaternion originalRotation;
	private Quaternion accumSpinRotation;

	public void Start()
	{
		if (wheelObject)
		{
			originalRotation = wheelObject.transform.localRotation;
			accumSpinRotation = Quaternion.identity;
		}
	}

	public void UpdateWheel(float handbrake, float motor, float brake, float steer)
	{
		if (motorised)
		{
			GetComponent<WheelCollider>().motorTorque = motor;
		}
		// The handbrake replaces the foot brake only when it is stronger, so the larger of the two
		// is applied.
		if (affectedByHandbrake && (handbrake > brake))
		{
			brake = handbrake;
		}
		GetComponent<WheelCollider>().brakeTorque = brake;
		if (steerable)
		{
			GetComponent<WheelCollider>().steerAngle = steer;
			if (wheelObject != null)
			{
				wheelObject.transform.localRotation = (originalRotation * Quaternion.Euler(0, steer, 0));
			}
		}
		if (wheelObject != null)
		{
			// Converts rpm into the degrees turned this frame. For example, 600 rpm over 0.02 s
			// gives 10 turns per second times 360 times 0.02, which is 72 degrees.
			float angle = (((GetComponent<WheelCollider>().rpm / 60) * 360) * Time.deltaTime);
			accumSpinRotation *= Quaternion.Euler(angle, 0, 0);
			// The accumulated spin is applied on top of the original rotation, or for steerable
			// wheels on top of the steered rotation just rebuilt from it.
			wheelObject.transform.localRotation = ((steerable ? wheelObject.transform.localRotation : originalRotation) * accumSpinRotation);
		}
	}

	public void Main()
	{
	}
}
