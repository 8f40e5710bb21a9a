// Stand-in for Unity's Input; the host moves the pointer and presses buttons with the Set/Press/Release members.
namespace UnityEngine
{
	/// <summary>
	/// Only three mouse buttons and the scroll wheel exist: GetAxis gives 0 for every other axis
	/// name, where Unity reads its configured axes and throws for unknown ones.
	/// </summary>
	public static class Input
	{
		static readonly bool[] held = new bool[3], pressed = new bool[3], released = new bool[3], down = new bool[3], up = new bool[3];
		static float wheel, wheelNow;
		static Vector3 mouse;

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? wheelNow : 0f; }

		public static void SetMousePosition(Vector3 position) { mouse = position; }
		public static void PressMouseButton(int button) { held[button] = true; pressed[button] = true; }
		public static void ReleaseMouseButton(int button) { held[button] = false; released[button] = true; }
		public static void SetScrollWheel(float value) { wheel = value; }

		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				down[i] = pressed[i]; up[i] = released[i];
				pressed[i] = released[i] = false;
			}
			wheelNow = wheel;
			wheel = 0;
		}

		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++) down[i] = up[i] = false;
			wheelNow = 0;
		}

		internal static void Clear()
		{
			EndFrame();
			for (int i = 0; i < 3; i++) held[i] = pressed[i] = released[i] = false;
			wheel = 0;
			mouse = Vector3.zero;
		}
	}
}
