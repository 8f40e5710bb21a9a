/*
 * Runs a modal text box through a static instance, which Awake sets and then hides. Show picks
 * either a close button or a pair of yes/no buttons, using the R pair when yesnoreplaced is set.
 * It then sets the text and sends BreakNow to the text object. Each click handler hides the box
 * first, then invokes the stored callback with true, or with false for No.
 */
using UnityEngine;
using Boo.Lang;
using System;

[System.Serializable]
public class MessageBox : MonoBehaviour
{
    public GameObject[] hideUI;
    public TextMesh text;
    public GameObject buttonClose;
    public GameObject buttonYes;
    public GameObject buttonNo;
    public GameObject buttonYesR;
    public GameObject buttonNoR;

    protected bool yesno;
    protected bool yesnoreplaced;
    /// <summary>
    /// Kept until the next Show replaces it; Close and Yes both pass true, and No passes false.
    /// </summary>
    protected ICallable callback;
    

    [NonSerialized]
    static MessageBox instance;	

    
    public virtual void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    public virtual void ShowNow(string t)
    {
        ShowNow(t, false, false, null);
    }

    public virtual void ShowNow(string t, bool _yesno, bool _yesnoreplaced, ICallable _callback)
    {
        yesno = _yesno;
        yesnoreplaced = _yesnoreplaced;
        callback = _callback;

        gameObject.SetActive(true);
        
        // Each button is optional and unset ones are skipped. Example: yesno true and
        // yesnoreplaced false shows buttonYes and buttonNo and hides the other three.
        if (buttonClose)
            buttonClose.SetActive ( !yesno );
        
        if (buttonYes)
            buttonYes.SetActive (yesno && !yesnoreplaced);
        
        if (buttonNo)
            buttonNo.SetActive (yesno && !yesnoreplaced);
        
        if (buttonYesR)
            buttonYesR.SetActive (yesno && yesnoreplaced);
        
        if (buttonNoR)
            buttonNoR.SetActive (yesno && yesnoreplaced);
        
        
        text.text = t;
        
        text.gameObject.SendMessage("BreakNow");
    }

    static public void Show(string t)
    {
        Show(t, false, false, null);
    }

    static public void Show(string t, bool _yesno, bool _yesnoreplaced, ICallable _callback)
    {
        instance.ShowNow(t, _yesno, _yesnoreplaced, _callback);
    }

    /// <summary>
    /// The string argument is not used.
    /// </summary>
    static public void Hide(string t)
    {
        instance.gameObject.SetActive(false);
    }

    static public bool IsVisible()
    {
        return instance.gameObject.activeSelf;
    }

    public virtual void OnClickClose()
    {
        Hide(null);
        if (callback!=null)
            callback.Call(new object[] { true });
    }

    public virtual void OnClickYes()
    {
        Hide(null);
        if (callback!=null)
            callback.Call(new object[] { true });
    }

    public virtual void OnClickNo()
    {
        Hide(null);
        if (callback!=null)
            callback.Call(new object[] { false });
    }
}
