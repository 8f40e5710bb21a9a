/*
 * Shows the stats and portrait of the selected unit, or a scroll's text and icon, in one window.
 */
using UnityEngine;

// The window with the selected unit's stats and portrait, or the chosen scroll.
[System.Serializable]
public class UnitWindow : MonoBehaviour {
	public TextMesh text;
	public Renderer portrait;
	static UnitWindow instance;
	Unit unit;

	public virtual void Awake() {
		instance = this;
	}

	public static void Show(Unit u) {
		if (!instance)
			return;
		instance.unit = u;
		// The icon stands in when the unit has no portrait.
		instance.Print(u.GetText(), u.portrait ? u.portrait : u.icon);
	}

	public static void Show() {
		// Shows the last unit again, for example after a scroll's text has replaced it.
		if (instance && instance.unit)
			Show(instance.unit);
	}

	public static void ShowScroll(string t, Material icon) {
		if (instance)
			instance.Print(t, icon);
	}

	public static void Hide() {
		if (instance)
			instance.gameObject.SetActive(false);
	}

	public virtual void Print(string t, Material icon) {
		text.text = t;
		// A null icon keeps the previous material.
		if (icon)
			portrait.material = icon;
		gameObject.SetActive(true);
	}
}
