// Stand-in for the Unity engine: only the members the plug-in calls, and the input the host sets each frame.
using System;
using System.Reflection;

namespace UnityEngine
{
	public enum KeyCode { None, UpArrow, DownArrow, F6 }

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public class Object { public static implicit operator bool(Object o) => (object)o != null; }

	public class Transform
	{
		public Vector3 position;
		public Quaternion rotation = new Quaternion(0, 0, 0, 1);
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 forward => new Vector3(2 * (rotation.x * rotation.z + rotation.w * rotation.y), 2 * (rotation.y * rotation.z - rotation.w * rotation.x), 1 - 2 * (rotation.x * rotation.x + rotation.y * rotation.y));

		// Yaw, then pitch, so that forward points at the target.
		public void LookAt(Vector3 target)
		{
			float dx = target.x - position.x, dy = target.y - position.y, dz = target.z - position.z;
			double yaw = Math.Atan2(dx, dz) / 2, pitch = Math.Atan2(-dy, Math.Sqrt(dx * dx + dz * dz)) / 2;
			float cy = (float)Math.Cos(yaw), sy = (float)Math.Sin(yaw), cp = (float)Math.Cos(pitch), sp = (float)Math.Sin(pitch);
			rotation = new Quaternion(cy * sp, sy * cp, -sy * sp, cy * cp);
		}
	}

	public class Component : Object { public Transform transform = new Transform(); }
	public class MonoBehaviour : Component { }

	public class Camera : Component { public float fieldOfView; }
	public class LODGroup : Component { public Vector3 localReferencePoint; }

	public class GameObject : Object
	{
		// Creates the component and calls its Awake and Start, private ones too, as the engine does.
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			foreach (string name in new[] { "Awake", "Start" })
				typeof(T).GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
			return component;
		}
	}

	public static class Input
	{
		// Set by the host for the current frame.
		public static KeyCode m_keyDown;
		public static float m_scrollWheel;

		public static bool GetKeyDown(KeyCode key) => key == m_keyDown;
		public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? m_scrollWheel : 0f;
	}

	public static class Mathf { public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value; }
}
