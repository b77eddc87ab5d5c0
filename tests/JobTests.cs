/*
 * Drives the example's CarHost through scripted input lines and checks what Car, Wheel and
 * RestartWhenStuck leave behind: collider torques and angles, dashboard texts, wheel-model
 * rotations and the body. Each test feeds lines through Step, then reads the objects Step wrote
 * to.
 */
using System;
using UnityEngine;
using Xunit;

// One test a job of ../shared/JOBS.md, through the example's car, then the rules they rest on.
public class JobTests
{
	/// <summary>
	/// xUnit makes a fresh JobTests per test, so each test starts from a car at (10, 1, 5). Input's
	/// dictionaries are static, but Step rewrites all three keys on every call.
	/// </summary>
	private CarHost host = new CarHost();

	private WheelCollider Collider(int i)
	{
		return host.wheels[i].GetComponent<WheelCollider>();
	}

	private void Steps(int count, string line)
	{
		for (int i = 0; i < count; i++)
		{
			// Each call runs car.FixedUpdate and then restart.Update, so repeated calls advance
			// the stuck check once per step.
			host.Step(line);
		}
	}

	[Fact]
	public void TorqueCurvePeaksAtMidRange()
	{
		Assert.Equal(475, host.car.MotorTorqueCurve(3000), 3);
		Assert.Equal(300, host.car.MotorTorqueCurve(0), 3);
		Assert.Equal(300, host.car.MotorTorqueCurve(6000), 3);
	}

	[Fact]
	public void DriveGivesTorqueOutsideTheDeadZone()
	{
		host.Step("1 0 0 0 1 0");
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(300 * 3.42F, Collider(i).motorTorque, 3);
		}
		host.Step("0.05 0 0 0 1 0");
		Assert.Equal(0, Collider(0).motorTorque);
	}

	[Fact]
	public void EngineRpmStopsAtItsRange()
	{
		host.Step("1 0 0 3000 1 0");
		Assert.Equal("6000 rpm", host.car.uiMotorRpm.text);
		Assert.Equal(300 * 3.42F, Collider(0).motorTorque, 3);
	}

	[Fact]
	public void ThrottleAgainstTheSpinBrakes()
	{
		host.Step("-1 0 0 100 1 0");
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(100, Collider(i).brakeTorque);
			Assert.Equal(0, Collider(i).motorTorque);
		}
	}

	[Fact]
	public void HandbrakeHoldsRearWheelsWhereStrongerThanFootBrake()
	{
		host.Step("0 0 1 0 1 0");
		Assert.Equal(new float[] { 0, 0, 500, 500 }, Array.ConvertAll(host.wheels, w => w.GetComponent<WheelCollider>().brakeTorque));
		host.car.brakeStrength = 600;
		host.Step("-1 0 1 100 1 0");
		Assert.Equal(600, Collider(3).brakeTorque);
	}

	[Fact]
	public void SteeringNarrowsWithSpeed()
	{
		host.Step("0 1 0 0 1 0");
		Assert.Equal(45, Collider(0).steerAngle);
		Assert.Equal(0, Collider(2).steerAngle);
		Assert.Equal(Quaternion.Euler(0, 45, 0), host.wheels[0].wheelObject.localRotation);
		host.Step("0 1 0 0 1 13.8889");
		Assert.Equal(27.5F, Collider(1).steerAngle, 3);
		host.Step("0 -1 0 0 1 100");
		Assert.Equal(-10, Collider(1).steerAngle, 3);
	}

	[Fact]
	public void DownforceGrowsWithSpeedUpTo70WhileGrounded()
	{
		host.Step("0 0 0 0 1 10");
		// Step first resets the velocity to (0, 0, speed), so y holds only what one FixedUpdate
		// added.
		Assert.Equal(-7.92F, host.car.rigidbody.velocity.y, 2);
		host.Step("0 0 0 0 1 100");
		Assert.Equal(-70, host.car.rigidbody.velocity.y, 3);
		host.Step("0 0 0 0 0 100");
		Assert.Equal(0, host.car.rigidbody.velocity.y);
	}

	[Fact]
	public void DashboardShowsSpeedAndEngineRpm()
	{
		host.Step("0 0 0 300 1 10");
		// 10 m/s times 3.6 gives 36.0 km/h, and 1026 is 300 times the same 3.42 factor as the
		// torque checks.
		Assert.Equal("36.0 km/h", host.car.uiSpeed.text);
		Assert.Equal("1026 rpm", host.car.uiMotorRpm.text);
	}

	[Fact]
	public void WheelModelsSpinByTheirRpm()
	{
		Steps(2, "0 0 0 60 1 0");
		foreach (Wheel w in host.wheels)
		{
			// 2·acos(w) is the total turn in degrees, whatever the axis. 60 rpm is 360 degrees a
			// second, which is 7.2 per 0.02 s step and 14.4 after two.
			Assert.Equal(14.4, 2 * Math.Acos(w.wheelObject.localRotation.w) * 180 / Math.PI, 3);
		}
	}

	[Theory]
	[InlineData("0 0 0 0 0 5")]
	[InlineData("0 0 0 20 1 0")]
	public void CarAirborneOrStuckGoesBackToStart(string line)
	{
		Steps(251, line);
		// The start transform belongs to a bare new GameObject, so a reset lands at the zero
		// position and identity rotation.
		Assert.Equal(Vector3.zero, host.car.transform.position);
		Assert.Equal(Quaternion.identity, host.car.transform.rotation);
		Assert.Equal(Vector3.zero, host.car.rigidbody.velocity);
	}

	[Fact]
	public void NormalStepResetsTheStuckCount()
	{
		Steps(200, "0 0 0 0 0 5");
		host.Step("0 0 0 20 1 5");
		Steps(200, "0 0 0 0 0 5");
		// An x of 10 means the grounded middle step kept 400 airborne steps from triggering a
		// reset.
		Assert.Equal(10, host.car.transform.position.x);
	}
}
