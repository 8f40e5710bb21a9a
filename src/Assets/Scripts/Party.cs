/*
 * Holds five side colours indexed by party number. A hero's colour is moved 30% toward white; blue
 * (0.2,0.5,1) becomes (0.44,0.65,1). SetIconColors writes the colour to _Color1 and the level to
 * _Level.
 */
using UnityEngine;

// The colours of the sides (eParty order) on unit icons.
public class Party {
	static Color[] color = {
		new Color(0.2f, 0.5f, 1f, 1),
		new Color(0.9f, 0.15f, 0.1f, 1),
		new Color(0.85f, 0.8f, 0.6f, 1),
		new Color(0.25f, 0.8f, 0.2f, 1),
		new Color(0.7f, 0.2f, 0.9f, 1)
	};

	public static Color GetIconColor(int party, bool hero) {
		if (hero)
			return Color.Lerp(color[party], Color.white, 0.3f);
		return color[party];
	}

	public static void SetIconColors(int party, Material mat, bool hero, int level) {
		mat.SetColor("_Color1", GetIconColor(party, hero));
		mat.SetFloat("_Level", level);
	}
}
