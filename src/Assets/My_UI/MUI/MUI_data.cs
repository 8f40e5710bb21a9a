/*
 * Holds static settings: check i is stored as 1 or 0 under "MUI_check"+i, and slider i under
 * "MUI_slider"+i, with the defaults taken from the arrays by enum value. Set and SetFloat only
 * write, and Save flushes to disk.
 */
using UnityEngine;

// The settings of the UI kit: checks and sliders, kept in PlayerPrefs.
public class MUI_data {
	public static bool lineBreak = true;
	public static float scale = 1;
	/// <summary>
	/// Get indexes this array by (int)c, so eCheck values must stay within 0..8.
	/// </summary>
	static bool[] checkDefault = {true, false, false, true, false, true, true, true, false};
	static float[] sliderDefault = {1, 0, 0, 0};

	public static bool Get(eCheck c) {
		int i = (int)c;
		return PlayerPrefs.GetInt("MUI_check" + i, checkDefault[i] ? 1 : 0) == 1;
	}

	public static void Set(int i, bool b) {
		PlayerPrefs.SetInt("MUI_check" + i, b ? 1 : 0);
	}

	public static float GetFloat(eSlider s) {
		int i = (int)s;
		return PlayerPrefs.GetFloat("MUI_slider" + i, sliderDefault[i]);
	}

	public static void SetFloat(eSlider s, float val) {
		PlayerPrefs.SetFloat("MUI_slider" + (int)s, val);
	}

	public static void Save() {
		PlayerPrefs.Save();
	}
}
