/*
 * Checks scene look components, each on a bare object after a frame: the fog globals and the fog
 * setting, material atlas offsets and the green/red material lookup, water that follows the camera
 * and can be toggled off, the screen fade, and platform-dependent objects kept across a scene
 * load. Dispose switches the Steam flag off again.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class SceneLooksTests : GameTest
{
	public override void Dispose() { Platform.steam = false; base.Dispose(); }

	static Material Mat(string path) { return (Material)Resources.Load(path); }

	[Fact]
	public void FogGlobalsAndTheFogSetting()
	{
		// SetupFog writes fogBase to the _FogBase shader global; MapLightFogSetup does the same
		// and sets the fog color. Switching fog off in the settings moves _FogBase to -10 within
		// 1.1 seconds.
		new GameObject().AddComponent<SetupFog>().fogBase = -4;
		EngineLoop.Frame();
		Assert.Equal(-4f, Shader.GetGlobalFloat("_FogBase"));

		MapLightFogSetup fog = new GameObject().AddComponent<MapLightFogSetup>();
		fog.fogBase = -3;
		fog.distantFog = Color.red;
		EngineLoop.Frame();
		Assert.Equal(Color.red, RenderSettings.fogColor);
		Assert.Equal("fogTexture", MapLightFogSetup.mat.GetTexture("_MainTex").name);
		Assert.Equal(-3f, Shader.GetGlobalFloat("_FogBase"));
		MUI_data.Set((int)eCheck.Fog, false);
		EngineLoop.RunFor(1.1f);
		Assert.Equal(-10f, Shader.GetGlobalFloat("_FogBase"));
	}

	[Fact]
	public void AtlasOffsetsAndGreenAndRed()
	{
		var go = new GameObject();
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Mat("FogMaterial"));
		// Tile (2, 2, 3) gives offset (0.5, 0) for _MainTex and (0, 0.5) for _AlphaTex; the
		// material is a new copy, so the loaded asset is not written to.
		go.AddComponent<MaterialOffset>().tile = new Vector3(2, 2, 3);
		EngineLoop.Frame();
		Assert.Equal(new Vector2(0.5f, 0f), go.renderer.sharedMaterial.GetTextureOffset("_MainTex"));
		Assert.Equal(new Vector2(0f, 0.5f), go.renderer.sharedMaterial.GetTextureOffset("_AlphaTex"));

		ChangeMaterial c = new GameObject().AddComponent<ChangeMaterial>();
		c.@base = new[] { Mat("Party/hexPlayer") };
		c.green = new[] { Mat("Party/hexFriend") };
		c.red = new[] { Mat("Party/hexEnemy") };
		// GetGreen maps a base material to its green counterpart, and a material found in no list
		// comes back unchanged from GetRed.
		Assert.Same(c.green[0], ChangeMaterial.GetGreen(c.@base[0]));
		Assert.Same(Mat("Party/hexRage"), ChangeMaterial.GetRed(Mat("Party/hexRage")));
	}

	[Fact]
	public void WaterFollowsTheCamera()
	{
		var water = new GameObject();
		water.transform.position = new Vector3(0, 2, 0);
		water.AddComponent<MeshRenderer>();
		water.AddComponent<MoveWater>();
		CameraMove.t = new GameObject().transform;
		CameraMove.t.position = new Vector3(25, 30, 37);
		EngineLoop.Frame();
		// With the camera at (25,30,37) the water moves to (20,2,80) and keeps its height of 2.
		Assert.Equal(new Vector3(20, 2, 80), water.transform.position);
		MUI_data.Set((int)eCheck.waterToggle, false);
		EngineLoop.Frame();
		Assert.False(water.renderer.enabled);
	}

	[Fact]
	public void ScreenFadesOutAndIn()
	{
		// Out(1) creates a FadeInOut whose texture alpha is about 0.5 halfway through; FadeIn(1)
		// then leaves about 0.2 after 0.8 seconds.
		MUI_Fade.Out(1f);
		FadeInOut fade = (FadeInOut)Object.FindObjectOfType(typeof(FadeInOut));
		var texture = typeof(FadeInOut).GetField("theTexture", BindingFlags.NonPublic | BindingFlags.Instance);
		EngineLoop.RunFor(0.5f);
		Assert.Equal(0.5f, ((Texture2D)texture.GetValue(fade)).GetPixel(0, 0).a, 1);
		fade.FadeIn(1f);
		EngineLoop.RunFor(0.8f);
		Assert.Equal(0.2f, ((Texture2D)texture.GetValue(fade)).GetPixel(0, 0).a, 1);
	}

	static GameObject Conditional(bool destroy)
	{
		var go = new GameObject();
		go.SetActive(false);
		go.AddComponent<PlatformCondition>().destroyIfNotShow = destroy;
		go.SetActive(true);
		return go;
	}

	[Fact]
	public void PlatformConditionAndDontDestroyOnLoad()
	{
		GameObject hidden = Conditional(false), removed = Conditional(true); // no flag fits Linux without Steam
		// With Steam on, the destroyIfNotShow object is kept and shown; DontDestroyOnLoad carries
		// it through loading base, while the hidden one goes with the old scene.
		Platform.steam = true;
		GameObject shown = Conditional(true);
		shown.AddComponent<DontDestroyOnLoad>();
		EngineLoop.Frame();
		Assert.False(hidden.activeSelf);
		Assert.False(removed);
		Assert.True(shown.activeSelf);
		Application.LoadLevel("base");
		EngineLoop.Frame();
		Assert.True(shown);
		Assert.False(hidden);
	}
}
