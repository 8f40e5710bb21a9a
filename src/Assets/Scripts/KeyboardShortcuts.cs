// Key of each KbdShortcut (Unity key names); Back is also the Android back button (escape).
public class KeyboardShortcuts
{
	public static string[] keys = new string[0];

	public static void Init()
	{
		keys = new string[(int)KbdShortcut.Back + 1];
		keys[(int)KbdShortcut.Back] = "escape";
	}
}
