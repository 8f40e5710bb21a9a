/*
 * Writes fog settings into global shader properties, once in Awake or once in Start, depending on
 * onAwake.
 */
using UnityEngine;

[System.Serializable]
public class SetupFog : MonoBehaviour
{
  public Color	fogColor;
  public float	fogBase;
  public float	fogHeight;
  public Texture fogTexture;
  public float	fogUVMul;
  public bool	onAwake;

  public SetupFog()
  {
    fogColor = Color.white;
    fogBase = -10;
    fogHeight = 1;
    fogUVMul = 1.0f;
  }

  public virtual void Awake()
  {
    if (onAwake) Setup();
  }

  public virtual void Start()
  {
    if (!onAwake) Setup();
  }

  public virtual void Setup()
  {
    // The UV scale is 0.008 times fogUVMul, so the default of 1 gives 0.008. The multiplier of 1.3
    // below is fixed.
    Shader.SetGlobalFloat("_FogUV", 0.008f*fogUVMul);
    Shader.SetGlobalFloat("_FogMul", 1.3f);
    Shader.SetGlobalColor("_ColorFog", fogColor);
    Shader.SetGlobalFloat("_FogBase", fogBase);
    Shader.SetGlobalFloat("_FogHeight", fogHeight);
    Shader.SetGlobalTexture("_FogTexture", fogTexture);
  }
}
