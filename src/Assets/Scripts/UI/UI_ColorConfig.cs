/*
 * Edits the flag colours and pattern for Player.currentRace. Three sliders pick colours by
 * position along the middle row of colorTexture, and a generated grid of buttons picks the pattern
 * texture. OnEnable loads the stored setup and moves each slider to the closest matching pixel.
 * Update polls the sliders every frame and repaints the preview flag on any change, and Accept
 * writes the result to TeamColorManager and saves it.
 */
using UnityEngine;

[System.Serializable]
public class UI_ColorConfig : MonoBehaviour
{
    public Texture2D colorTexture;
    public GameObject textureButton;
    public Renderer flag;
    private Renderer[] flags;
    /// <summary>
    /// Working copies changed by the sliders and texture buttons; nothing is stored until Accept.
    /// </summary>
    private Color color1;
    private Color color2;
    private Color color3;
    private int textureNum;
    /// <summary>
    /// Last slider values applied, compared each frame in Update to detect movement.
    /// </summary>
    private float slider1;
    private float slider2;
    private float slider3;

    public virtual void Awake ()
    {
        CreateButtons();
    }

    public virtual void OnEnable ()
    {
        Debug.Log("Race: " + Player.currentRace);
        var flagSetup = TeamColorManager.GetColors(Player.currentRace);
        color1 = flagSetup.color1;
        color2 = flagSetup.color2;
        color3 = flagSetup.color3;
        textureNum = flagSetup.textureNum;
        UpdateFlag();
        // slider1–3 are not updated here. Unless a stored value equals the cached one, the next
        // Update re-reads that colour from the texture, snapping it to the nearest palette pixel.
        MUI_data.SetFloat(eSlider.config_color1, FindColorOnTexture(color1));
        MUI_data.SetFloat(eSlider.config_color2, FindColorOnTexture(color2));
        MUI_data.SetFloat(eSlider.config_color3, FindColorOnTexture(color3));
    }

    public virtual void UpdateFlag ()
    {
        flag.material.SetColor("_Color1", color1);
        flag.material.SetColor("_Color2", color2);
        flag.material.SetColor("_Color3", color3);
        flag.material.SetTexture("_MainTex", TeamColorManager.GetTexture(textureNum));
    }

    public virtual void ChooseTexture (int i)
    {
        textureNum = i;
        UpdateFlag();
    }

    public virtual void Update ()
    {
        if (MUI_data.GetFloat(eSlider.config_color1) != slider1)
            UpdateColor(0, MUI_data.GetFloat(eSlider.config_color1));
        if (MUI_data.GetFloat(eSlider.config_color2) != slider2)
            UpdateColor(1, MUI_data.GetFloat(eSlider.config_color2));
        if (MUI_data.GetFloat(eSlider.config_color3) != slider3)
            UpdateColor(2, MUI_data.GetFloat(eSlider.config_color3));
    }

    public virtual void UpdateColor (int type, float val)
    {
        switch (type)
        {
            case 0:
                color1 = GetColorFromTexture(val);
                slider1 = val;
                break;
            case 1:
                color2 = GetColorFromTexture(val);
                slider2 = val;
                break;
            case 2:
                color3 = GetColorFromTexture(val);
                slider3 = val;
                break;
        }
        UpdateFlag();
    }

    public virtual Color GetColorFromTexture (float val)
    {
        // Maps a 0–1 slider value to a column of the middle row. With width 256, 0.5 reads pixel
        // 128.
        return colorTexture.GetPixel((int)(val * colorTexture.width), colorTexture.height / 2);
    }

    public virtual float FindColorOnTexture (Color c)
    {
        // Scans the middle row for the pixel with the smallest squared RGBA distance to c, and the
        // strict comparison keeps the first of equal matches. A best pixel of 64 out of 256
        // returns 0.25, which GetColorFromTexture maps back to pixel 64.
        var index = 0;
        float minDist = 10000000;
        var i = 0;
        while (i < colorTexture.width)
        {
            var t = colorTexture.GetPixel(i, colorTexture.height / 2);
            Vector4 vector = t - c;
            var v = vector.sqrMagnitude;
            if (!(v >= minDist))
            {
                index = i;
                minDist = v;
            }
            i++;
        }
        return index * 1f / colorTexture.width;
    }

    public virtual void CreateButtons ()
    {
        var width = textureButton.transform.localScale.x;
        flags = new Renderer[TeamColorManager.GetMaxTextureNum()];
        for (var i = 0; i < TeamColorManager.GetMaxTextureNum(); i++)
        {
            // Lays buttons out eight per row, spaced by the template's x scale. Button 10 sits two
            // columns right of and one row above the template.
            var button = (GameObject)Instantiate(textureButton, textureButton.transform.position + new Vector3(i % 8 * width, i / 8 * width, 0), textureButton.transform.rotation);
            button.transform.parent = transform;
            flags[i] = button.renderer;
            flags[i].material.SetTexture("_MainTex", TeamColorManager.GetTexture(i));
            // Each clone is sent its texture index, and the template itself is hidden after the
            // loop.
            button.SendMessage("MUI_SetParam", i);
        }
        textureButton.SetActive(false);
    }

    public virtual void Accept ()
    {
        Debug.Log("Race: " + Player.currentRace);
        TeamColorManager.ChangeColor(Player.currentRace, color1, color2, color3, textureNum);
        Player.SaveToDisk();
        TeamColors.UpdateColors();
    }
}
