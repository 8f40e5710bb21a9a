/*
 * Draws a full-screen black overlay whose alpha ramps over a given duration, fading to black or,
 * through FadeIn, from black. A 1x1 texture is recoloured and drawn on each OnGUI call.
 * SetFadeConstVal pins the ramp position, and calling FadeIn or FadeOut clears it again.
 */
using System;
using UnityEngine;

[Serializable]
public class FadeInOut : MonoBehaviour
{
	private Texture2D theTexture;
	private float StartTime;
	private float duration;
	private Color color;
	private bool isActive;
	private bool fadeIn;
	/// <summary>
	/// A value below zero means the ramp follows elapsed time; a value from 0 to 1 fixes the lerp
	/// position.
	/// </summary>
	private float constVal;

	public FadeInOut()
	{
		this.StartTime = -2f;
		this.constVal = -1f;
	}

	public virtual void Start()
	{
		this.theTexture = new Texture2D(1, 1);
	}

	/// <summary>
	/// Reuses FadeOut's reset of start time, colour and active flag, then reverses the direction.
	/// </summary>
	public virtual void FadeIn(float dur)
	{
		this.FadeOut(dur);
		this.fadeIn = true;
		this.constVal = -1f;
	}

	public virtual void FadeOut(float dur)
	{
		this.StartTime = Time.time;
		this.duration = dur;
		this.color = Color.black;
		this.isActive = true;
		this.fadeIn = false;
		this.constVal = -1f;
	}

	public virtual void SetFadeConstVal(float val)
	{
		this.constVal = val;
	}

	public virtual void OnGUI()
	{
		if (this.isActive)
		{
			// Once the duration has passed, the overlay is no longer drawn, so a finished fade to
			// black does not stay on screen.
			if (Time.time - this.StartTime > this.duration)
			{
				this.isActive = false;
				return;
			}
			if (this.fadeIn)
			{
				// For example, with duration 2 and 0.5 seconds elapsed, t is 0.25 and alpha is
				// 0.75 while fading in. A zero or negative duration uses t = 1.
				this.color.a = Mathf.Lerp(1f, 0, (this.constVal >= 0) ? this.constVal : (this.duration <= 0) ? 1f : (Time.time - this.StartTime) / this.duration);
			}
			else
			{
				this.color.a = Mathf.Lerp(0, 1f, (this.constVal >= 0) ? this.constVal : (this.duration <= 0) ? 1f : (Time.time - this.StartTime) / this.duration);
			}
			this.theTexture.SetPixel(0, 0, this.color);
			this.theTexture.Apply();
			GUI.DrawTexture(new Rect(0, 0, MUI_Screen.width, MUI_Screen.height), this.theTexture);
		}
	}
}
