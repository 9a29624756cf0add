// Stand-in for UnityEngine's Rigidbody and ForceMode: velocity and forces that Physics.Simulate steps each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> instances = new List<Rigidbody>();
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		internal float mass = 1f;
		internal Vector3 angularVelocity;
		internal Vector3 acceleration;
		internal Vector3 angularAcceleration;

		internal override void OnAttached()
		{
			instances.Add(this);
		}

		internal override void OnEngineDestroy()
		{
			instances.Remove(this);
		}

		internal bool InWorld
		{
			get { return !destroyed && go.activeInHierarchy && !go.InPrefab; }
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		// Force and Acceleration act over the next physics step; Impulse and VelocityChange at once.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: acceleration += force / mass; break;
				case ForceMode.Acceleration: acceleration += force; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		public void AddTorque(Vector3 torque)
		{
			if (!isKinematic) angularAcceleration += torque / mass;
		}
	}
}
