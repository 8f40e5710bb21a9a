/*
 * Shows one on-screen message through a static instance. Show stores the text and flags a refresh.
 * The next LateUpdate activates the message and sizes the background to the text bounds. A
 * positive delay hides the message once it counts down. Static calls made before Awake do nothing.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Message : MonoBehaviour
{
    public TextMesh text;
    public GameObject bkg;

    [NonSerialized]
    static Message inst;

    float timeLeft;
    bool updateBkg;
    

    public virtual void Awake()
    {
        inst = this;
        Hide();
    }

    public static void Hide()
    {
        if (!inst)
            return;

        inst.timeLeft = 0;

        inst.bkg.SetActive(false);
        inst.text.gameObject.SetActive(false);
    }

    public static void Show(string t)
    {
        if (!inst)
            return;

        Show(t, 0f);
    }

    public static void Show(string t, float delay)
    {
        if (!inst)
            return;

        // Text that begins with 't' is treated as a translation key; any other text is shown as
        // given.
        if (!string.IsNullOrEmpty(t) && t[0] == 't')
            t = Trl.Get(t);

        inst.timeLeft = delay;
        inst.text.text = t;
        inst.updateBkg = true;        
    }
    
    public static bool IsVisible()
    {
        if (!inst)
            return false;

        return inst.bkg.activeSelf;
    }

    public virtual void UpdateBkg()
    {
        updateBkg = false;
        // Activation happens here rather than in Show, so a new message appears on the LateUpdate
        // after Show.
        inst.text.gameObject.SetActive(true);
        inst.bkg.SetActive(true);

        // The background is the text size plus a 0.3 by 0.2 margin, both divided by
        // MUI_data.scale, then shifted by half the text size.
        var di = new Vector3(0.3f, 0.2f, 0f) / MUI_data.scale;
        var tSize = inst.text.renderer.bounds.size / MUI_data.scale;


        inst.bkg.transform.localScale = new Vector3(tSize.x, tSize.y, 1f) + di;
        inst.bkg.transform.localPosition = new Vector3(-tSize.x/2, -tSize.y/2, 1f);

        inst.bkg.SendMessage("Calculate");
    }

    public virtual void LateUpdate()
    {
        if (updateBkg)
            UpdateBkg();

        // A delay of 0 leaves the message up until Hide is called.
        if (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0)
            {
                timeLeft = 0;
                Hide();
            }
        }
    }
}
