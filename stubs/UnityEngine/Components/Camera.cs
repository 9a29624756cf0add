// Stand-in for UnityEngine's Camera: a plain perspective projection over the whole screen; nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> instances = new List<Camera>();
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		// The part of the screen the camera draws to, as fractions of it.
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		internal override void OnAttached()
		{
			instances.Add(this);
		}

		internal override void OnEngineDestroy()
		{
			instances.Remove(this);
		}

		// The first enabled camera on an active GameObject tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in instances)
				{
					if (c.enabled && !c.destroyed && c.go.CompareTag("MainCamera") && c.go.activeInHierarchy && !c.go.InPrefab) return c;
				}
				return null;
			}
		}

		float TanHalf
		{
			get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		}

		float Aspect
		{
			get { return PixelH > 0f ? PixelW / PixelH : 1f; }
		}

		float PixelW
		{
			get { return rect.width * Screen.width; }
		}

		float PixelH
		{
			get { return rect.height * Screen.height; }
		}

		// z of the result is the distance in front of the camera, along its forward.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float z = Math.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
			float t = TanHalf;
			float x = rect.x * Screen.width + (v.x / (z * t * Aspect) + 1f) * 0.5f * PixelW;
			float y = rect.y * Screen.height + (v.y / (z * t) + 1f) * 0.5f * PixelH;
			return new Vector3(x, y, v.z);
		}

		// position.z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float t = TanHalf;
			float x = ((position.x - rect.x * Screen.width) / PixelW * 2f - 1f) * position.z * t * Aspect;
			float y = ((position.y - rect.y * Screen.height) / PixelH * 2f - 1f) * position.z * t;
			return transform.position + transform.rotation * new Vector3(x, y, position.z);
		}

		// From the point on the near plane under the screen point, away from the camera.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
	}
}
