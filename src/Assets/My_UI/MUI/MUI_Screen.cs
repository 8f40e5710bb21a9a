using UnityEngine;

// The screen size the UI kit lays its windows out on.
public class MUI_Screen {
	public static int width { get { return Screen.width; } }
	public static int height { get { return Screen.height; } }
}
