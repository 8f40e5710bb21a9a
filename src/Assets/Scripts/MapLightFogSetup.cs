/*
 * Sets up scene fog and water shading. Start creates the shared fog resources (a 128x128 render
 * texture, a loaded material and a fog camera rendering into that texture). It then pushes
 * colours, distances and textures into RenderSettings and global shader properties. The static
 * resources are shared by all instances and reused when already present. Update reapplies the
 * setup when updateNow is set, and once per second sets _FogBase from the fog option, forcing -10
 * when the option is off.
 */
using System;
using UnityEngine;

[Serializable]
public class MapLightFogSetup : MonoBehaviour
{
	public Color colorWater;
	public Color distantFog;
	public float fogStart;
	public float fogEnd;
	public Color fogColor;
	public float fogBase;
	public float fogHeight;
	public Texture fogTexture;
	public float fogUVMul;
	public bool updateNow;
	[NonSerialized]
	public static RenderTexture fogTex;
	private float time;
	private Camera cam;
	[NonSerialized]
	public static RenderTexture fogTextureR;
	[NonSerialized]
	public static Material mat;

	public MapLightFogSetup()
	{
		this.distantFog = new Color(0.8f, 0.8f, 0.8f);
		this.fogStart = 40f;
		this.fogEnd = 90f;
		this.fogColor = Color.white;
		this.fogBase = -10f;
		this.fogHeight = 1f;
		this.fogUVMul = 1f;
	}

	public virtual void Start()
	{
		this.SetupFogTexture();
		this.Setup();
	}

	public virtual void Update()
	{
		if (this.updateNow)
		{
			this.Setup();
		}
		// Limits the fog-option check to at most once per second of game time.
		if (this.time < Time.time)
		{
			this.time = Time.time + 1f;
			if (MUI_data.Get(eCheck.Fog))
			{
				Shader.SetGlobalFloat("_FogBase", this.fogBase);
			}
			else
			{
				Shader.SetGlobalFloat("_FogBase", -10f);
			}
		}
	}

	/// <summary>
	/// SetupFogTexture must run first, because this method uses the static material it loads.
	/// </summary>
	public virtual void Setup()
	{
		if (CameraMove.t)
		{
			CameraMove.t.GetComponent<Camera>().backgroundColor = this.distantFog;
		}
		this.updateNow = false;
		RenderSettings.fogColor = this.distantFog;
		RenderSettings.fogStartDistance = this.fogStart;
		RenderSettings.fogEndDistance = this.fogEnd;
		Shader.SetGlobalColor("_ColorWater", this.colorWater);
		if (!this.fogTexture)
		{
			this.fogTexture = Resources.Load("fogTexture") as Texture;
		}
		MapLightFogSetup.mat.SetTexture("_MainTex", this.fogTexture);
		Shader.SetGlobalTexture("_FogTexture", MapLightFogSetup.fogTextureR);
		Shader.SetGlobalFloat("_FogUV", 0.008f * this.fogUVMul);
		Shader.SetGlobalColor("_ColorFog", this.fogColor);
		Shader.SetGlobalFloat("_FogMul", 1.3f);
		Shader.SetGlobalFloat("_FogHeight", this.fogHeight);
	}

	public virtual void SetupFogTexture()
	{
		if (!MapLightFogSetup.fogTextureR)
		{
			MapLightFogSetup.fogTextureR = new RenderTexture(128, 128, 0, RenderTextureFormat.ARGB32);
		}
		MapLightFogSetup.fogTextureR.wrapMode = TextureWrapMode.Repeat;
		if (!MapLightFogSetup.mat)
		{
			MapLightFogSetup.mat = Resources.Load("FogMaterial") as Material;
		}
		// Each instance spawns its own fog camera once, placed at (-100, 20, -100), rendering into
		// the shared texture with a square aspect.
		if (!this.cam)
		{
			var fogCamera = UnityEngine.Object.Instantiate(Resources.Load("FogCamera"), new Vector3(-100f, 20f, -100f), Quaternion.identity) as GameObject;
			this.cam = fogCamera.GetComponent<Camera>();
			this.cam.targetTexture = MapLightFogSetup.fogTextureR;
			this.cam.aspect = 1f;
		}
	}
}
