// Stand-in for the Unity engine: the touch screen and the back key, fed by the console. A touch is
// given as the object it began on; Physics.Raycast hits that object's collider.
using System;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public TouchPhase phase { get; internal set; }
		public Vector2 position { get; internal set; }
	}

	public static class Input
	{
		static GameObject touched;
		static bool touching;
		static KeyCode keyDown;

		internal static void Clear()
		{
			touched = null;
			touching = false;
			keyDown = KeyCode.None;
		}

		/// <summary>The next frame has one touch that began on this object.</summary>
		internal static void Tap(GameObject target)
		{
			touched = target;
			touching = true;
		}

		internal static void PressKey(KeyCode key)
		{
			keyDown = key;
		}

		internal static void EndFrame()
		{
			Clear();
		}

		internal static GameObject TouchedObject { get { return touching ? touched : null; } }

		public static int touchCount { get { return touching ? 1 : 0; } }

		public static Touch[] touches
		{
			get { return touching ? new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(Screen.width / 2, Screen.height / 2) } } : new Touch[0]; }
		}

		public static Vector3 mousePosition
		{
			get { return new Vector3(Screen.width / 2, Screen.height / 2, 0f); }
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return key != KeyCode.None && keyDown == key;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public class Collider : Component { }

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return Object.FindObjectOfType<Camera>(); }
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray { origin = position, direction = new Vector3(0f, 0f, 1f) };
		}
	}

	public static class Physics
	{
		/// <summary>Hits the collider of the object the current touch began on, if it has one.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			GameObject target = Input.TouchedObject;
			if (target == null || !target.activeInHierarchy) return false;
			Collider c = target.GetComponent<Collider>();
			if (c == null) return false;
			hitInfo.collider = c;
			return true;
		}
	}
}
