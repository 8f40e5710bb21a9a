/// <summary>
/// Names the boolean settings MUI_data.Get reads, as AnimatedCharacter reads chComplexSelect.
/// </summary>
[System.Serializable]
public enum eCheck {
	chComplexSelect = 0,
	chHideSoldiersOnZoom = 1,
	HighResFX = 2,
	zoomSoldiers = 3,
	zoomNoIcons = 4,
	Fog = 5,
	waterToggle = 6,
	showUnitNames = 7,
	busyMenu = 8,
}
