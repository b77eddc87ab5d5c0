// Does the engine's part: builds the car with the stand-in's objects, calls the scripts as Unity would,
// and runs one step for each line: Vertical Horizontal Jump wheel-rpm grounded speed.
using System;
using System.Globalization;
using UnityEngine;

public class CarHost
{
	public Car car;
	public RestartWhenStuck restart;
	public Wheel[] wheels = new Wheel[4];

	public CarHost()
	{
		GameObject body = new GameObject();
		body.AddComponent<Rigidbody>();
		car = body.AddComponent<Car>();
		restart = body.AddComponent<RestartWhenStuck>();
		car.uiSpeed = new GameObject().AddComponent<GUIText>();
		car.uiMotorRpm = new GameObject().AddComponent<GUIText>();
		restart.startPosition = new GameObject().transform;
		body.transform.position = new Vector3(10, 1, 5);
		body.transform.rotation = Quaternion.Euler(0, 90, 0);
		for (int i = 0; i < wheels.Length; i++)
		{
			GameObject wheel = new GameObject();
			wheel.transform.parent = body.transform;
			wheel.AddComponent<WheelCollider>();
			wheels[i] = wheel.AddComponent<Wheel>();
			wheels[i].wheelObject = new GameObject().transform;
			// The front two steer, the rear two take the handbrake; all four are motorised.
			wheels[i].steerable = i < 2;
			wheels[i].affectedByHandbrake = i >= 2;
		}
		car.Main();
		restart.Main();
		foreach (Wheel w in wheels)
		{
			w.Main();
		}
		car.Start();
		foreach (Wheel w in wheels)
		{
			w.Start();
		}
	}

	public string Step(string line)
	{
		float[] v = Array.ConvertAll(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), s => float.Parse(s, CultureInfo.InvariantCulture));
		Input.axes["Vertical"] = v[0];
		Input.axes["Horizontal"] = v[1];
		Input.buttons["Jump"] = v[2] != 0;
		foreach (Wheel w in wheels)
		{
			w.GetComponent<WheelCollider>().rpm = v[3];
			w.GetComponent<WheelCollider>().isGrounded = v[4] != 0;
		}
		// The speed runs along the car's z axis.
		car.rigidbody.velocity = new Vector3(0, 0, v[5]);
		car.FixedUpdate();
		restart.Update();
		string output = car.uiSpeed.text + ", " + car.uiMotorRpm.text + "\n";
		foreach (Wheel w in wheels)
		{
			WheelCollider c = w.GetComponent<WheelCollider>();
			Quaternion q = w.wheelObject.localRotation;
			output += FormattableString.Invariant($"wheel motor {c.motorTorque:f1} brake {c.brakeTorque:f0} steer {c.steerAngle:f1} model ({q.x:f4} {q.y:f4} {q.z:f4} {q.w:f4})\n");
		}
		Vector3 p = car.transform.position;
		Vector3 u = car.rigidbody.velocity;
		return output + FormattableString.Invariant($"velocity ({u.x:f2} {u.y:f2} {u.z:f2}) position ({p.x:f1} {p.y:f1} {p.z:f1})");
	}

	public static void Main()
	{
		CarHost host = new CarHost();
		Console.WriteLine("One step a line: Vertical Horizontal Jump wheel-rpm grounded speed");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine(host.Step(line));
		}
	}
}
