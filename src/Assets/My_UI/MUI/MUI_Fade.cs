using UnityEngine;

[System.Serializable]
public class MUI_Fade : MonoBehaviour
{
	// fades the screen to black through the scene's FadeInOut (made when the scene has none)
	public static void Out(float t)
	{
		FadeInOut fade = (FadeInOut)FindObjectOfType(typeof(FadeInOut));
		if (!fade)
			fade = (FadeInOut)new GameObject("Fade").AddComponent(typeof(FadeInOut));
		fade.FadeOut(t);
	}
}
