/// <summary>
/// Names the UI kit's sliders, one per number from 0 to 3.
/// </summary>
[System.Serializable]
public enum eSlider {
	music = 0,
	config_color1 = 1,
	config_color2 = 2,
	config_color3 = 3,
}
