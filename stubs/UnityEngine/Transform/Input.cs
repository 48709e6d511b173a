// Stand-in for the Unity engine's Input, Touch, TouchPhase and KeyCode (stubs/): one pointer and key taps fed by the host, advanced once a frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// Host side, between frames.
		static bool pressed;          // the host's pointer is down
		static bool downPending;      // a press not yet seen by a frame
		static bool upPending;        // a release not yet seen by a frame
		static bool redownPending;    // a press after a release not yet seen: a Began after that Ended
		static bool movedPending;     // the pointer moved while held
		static Vector2 hostPosition;
		static readonly List<KeyCode> keysPending = new List<KeyCode>();

		// What this frame sees.
		static bool touching;
		static TouchPhase phase;
		static Vector2 pointerPosition;
		static readonly List<KeyCode> keysDown = new List<KeyCode>();

		// A press; pressing again while down moves the pointer.
		public static void HostPointerDown(Vector2 screenPos)
		{
			hostPosition = screenPos;
			if (pressed) movedPending = true;
			else if (upPending) { pressed = true; redownPending = true; }
			else { pressed = true; downPending = true; }
		}

		public static void HostPointerUp()
		{
			if (!pressed) return;
			pressed = false;
			upPending = true;
		}

		// A key tap: down for the next frame only.
		public static void HostKeyDown(KeyCode key)
		{
			keysPending.Add(key);
		}

		// Called by the engine loop once a frame, before Update. A press and a release between the
		// same two frames still give one Began frame, then one Ended frame.
		public static void NextFrame()
		{
			if (touching && (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)) touching = false;
			if (downPending)
			{
				downPending = false;
				movedPending = false;
				touching = true;
				phase = TouchPhase.Began;
			}
			else if (touching && upPending)
			{
				upPending = redownPending && !pressed;
				downPending = redownPending;
				redownPending = false;
				phase = TouchPhase.Ended;
			}
			else if (touching)
			{
				phase = movedPending ? TouchPhase.Moved : TouchPhase.Stationary;
				movedPending = false;
			}
			if (touching) pointerPosition = hostPosition;
			keysDown.Clear();
			keysDown.AddRange(keysPending);
			keysPending.Clear();
		}

		internal static void Reset()
		{
			pressed = downPending = upPending = redownPending = movedPending = touching = false;
			hostPosition = pointerPosition = Vector2.zero;
			keysPending.Clear();
			keysDown.Clear();
		}

		public static int touchCount { get { return touching ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (!touching || index != 0) throw new System.ArgumentException("Index out of bounds.");
			return new Touch { position = pointerPosition, phase = phase };
		}

		public static Vector3 mousePosition { get { return new Vector3(pointerPosition.x, pointerPosition.y, 0f); } }

		public static bool GetMouseButtonDown(int button) { return button == 0 && touching && phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && touching && phase == TouchPhase.Ended; }
		public static bool GetMouseButton(int button) { return button == 0 && touching && phase != TouchPhase.Ended; }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		// The device is held the way its screen is longer.
		public static DeviceOrientation deviceOrientation
		{
			get { return Screen.width <= Screen.height ? DeviceOrientation.Portrait : DeviceOrientation.LandscapeLeft; }
		}
	}
}
