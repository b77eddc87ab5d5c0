/*
 * Turns player input into drive, brake, handbrake and steering values on each physics step and
 * passes them to every child Wheel through UpdateWheel. Engine rpm comes from the average rpm of
 * the motorised wheel colliders, scaled by gear and differential ratios, and torque is then read
 * off a curve over that rpm. FixedUpdate depends on wheels having been filled in Start.
 * curMotorRpm is written inside ComputeAxisTorque and read afterwards for the rpm label.
 */
using System;
using UnityEngine;

[Serializable]
public class Car : MonoBehaviour
{
	public float motorMinTorque = 300F;
	public float motorMaxTorque = 475F;
	public float motorRpmRange = 6000;
	public float brakeStrength = 100F;
	public float handBrakeStrength = 500F;
	public float lowSpeedSteerAngle = 45F;
	public float highSpeedSteerAngle = 10F;
	public float highSpeed = 100F;
	public float massCenterY = -0.1F;
	public float downPressureFactor = 0.5F;
	public float differentialRatio = 3.42F;
	public GUIText uiSpeed;
	public GUIText uiMotorRpm;
	private float minRpm = 1500F * 0;
	private float gearRatio = 1F;
	private Component[] wheels;
	private float curMotorRpm = 0;

	public void Start()
	{
		wheels = GetComponentsInChildren(typeof(Wheel));
		rigidbody.centerOfMass = new Vector3(0, massCenterY, 0);
	}

	public void FixedUpdate()
	{
		// Converts metres per second to km/h, so 10 m/s becomes 36 km/h.
		float rawSpeed = ((rigidbody.velocity.magnitude * 3600) / 1000);
		float handBrake = 0;
		if (Input.GetButton("Jump"))
		{
			handBrake = handBrakeStrength;
		}
		float rev = ComputeRpmFromWheels();
		// Lerp clamps its factor to 0..1, so the steering limit falls from 45 degrees at
		// standstill to 10 at 100 km/h and stays at 10 above that; at 50 km/h it is 27.5.
		float steerAngle = Mathf.Lerp(lowSpeedSteerAngle, highSpeedSteerAngle, (rawSpeed / highSpeed));
		float steer = (Input.GetAxis("Horizontal") * steerAngle);
		bool grounded = false;
		foreach (Wheel w in wheels)
		{
			if (w.GetComponent<WheelCollider>().isGrounded)
			{
				grounded = true;
				break;
			}
		}
		if (grounded)
		{
			Vector3 down = Vector3.zero;
			// The downward impulse grows with speed to the power 1.2. At 20 m/s it is about 36.4
			// times 0.5, which gives -18.2. Max caps it at -70 because the values are negative.
			down.y = (Mathf.Pow(rigidbody.velocity.magnitude, 1.2f) * -1 * downPressureFactor);
			down.y = Mathf.Max(down.y, -70);
			rigidbody.AddForce(down, ForceMode.Impulse);
		}
		float motorTorque = 0;
		float brake = 0;
		float accel = Input.GetAxis("Vertical");
		float torque = ComputeAxisTorque(Mathf.Abs(accel));
		// Pedal input of 0.1 or less in either direction gives neither torque nor brake.
		if (Mathf.Abs(accel) > 0.1F)
		{
			// If the pedal points against the wheels' spin, the car brakes instead of driving. For
			// example, rolling forward with accel -1 gives brake 100 and zero torque.
			if ((rev * accel) < 0)
			{
				brake = brakeStrength;
			}
			else
			{
				motorTorque = (accel * torque);
			}
		}
		foreach (Wheel w in wheels)
		{
			w.UpdateWheel(handBrake, motorTorque, brake, steer);
		}
		if (uiSpeed != null)
		{
			uiSpeed.text = rawSpeed.ToString("f1") + " km/h";
		}
		if (uiMotorRpm != null)
		{
			uiMotorRpm.text = curMotorRpm.ToString("f0") + " rpm";
		}
	}

	public float MotorTorqueCurve(float motorrpm)
	{
		// Maps rpm 0..range onto -1..1, so t = 1 - x² peaks at half range. At 3000 rpm the torque
		// is 475, and at 0 or 6000 it is 300.
		float relRpm = ((motorrpm / motorRpmRange) * 2 - 1);
		float t = (1 - relRpm * relRpm);
		return Mathf.Lerp(motorMinTorque, motorMaxTorque, t);
	}

	public float ComputeAxisTorque(float accelPedal)
	{
		// Abs makes rolling backwards give the same engine rpm as rolling forwards.
		float rpm = Mathf.Abs(ComputeRpmFromWheels());
		ComputeMotorRpm(rpm);
		float motorTorque = (accelPedal * MotorTorqueCurve(curMotorRpm));
		return ((motorTorque * gearRatio) * differentialRatio);
	}

	public void ComputeMotorRpm(float rpm)
	{
		// With ratios 1 and 3.42, a wheel speed of 1000 rpm gives 3420 engine rpm. The cap keeps
		// the torque curve's factor within 0..1.
		curMotorRpm = ((rpm * gearRatio) * differentialRatio);
		curMotorRpm = Mathf.Min(curMotorRpm, motorRpmRange);
	}

	public float ComputeRpmFromWheels()
	{
		float rpm = 0;
		int reachingWheels = 0;
		foreach (Wheel w in wheels)
		{
			if (w.motorised)
			{
				rpm += w.GetComponent<WheelCollider>().rpm;
				reachingWheels++;
			}
		}
		// When no wheel is motorised, the rpm stays 0 instead of being divided by zero.
		if (reachingWheels != 0)
		{
			rpm /= reachingWheels;
		}
		return rpm;
	}

	public void Main()
	{
	}
}
