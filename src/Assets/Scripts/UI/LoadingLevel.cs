/*
 * Changes scenes either directly or through an intermediate loading scene. The static LoadLevel
 * stores the target, mode and callback in static fields. In async mode it opens the loading scene,
 * and that scene's component reads the statics on its first Update, starts the async load and
 * feeds progress to a shader. In sync mode the callback runs right after the load request. A
 * callback still pending runs when the component is destroyed.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class LoadingLevel : MonoBehaviour {
    [NonSerialized]
    private static bool loadAsync;
    [NonSerialized]
    private static ICallable callbackLoaded;
    public GameObject progressGroup;
    public GameObject progressBar;
    private bool loading;
    private AsyncOperation asyncOp;

    [NonSerialized]
    public static string levelStart = "start";
    [NonSerialized]
    public static string levelBase = "base";
    [NonSerialized]
    public static string levelTutorial = "Tutorial";
    [NonSerialized]
    public static string levelChooseRace = "base";
    [NonSerialized]
    public static string levelHumanMap = "map_human";
    [NonSerialized]
    public static string levelMainMenu = "mainmenu";
    [NonSerialized]
    public static string levelLoading = "loading";
    [NonSerialized]
    public static string levelMultiplayer = "MultiStart";
    [NonSerialized]
    private static string levelToLoad = string.Empty;

    public static void LoadLevel(string level, bool async) {
        LoadLevel(level, async, null);
    }

    public static void LoadLevel(string level, bool async, ICallable callback) {
        levelToLoad = level;
        loadAsync = async;
        callbackLoaded = callback;
        if (loadAsync) {
            Application.LoadLevel(levelLoading);
        } else {
            Application.LoadLevel(levelToLoad);
            if (callbackLoaded != null) {
                callbackLoaded.Call(new object[0]);
                callbackLoaded = null;
            }
        }
    }

    public virtual void Start() {
        if (!loadAsync && progressGroup)
            progressGroup.SetActive(false);
    }

    /// <summary>
    /// The load starts once, from the first Update, and the loading flag blocks any repeat.
    /// </summary>
    public virtual void Update() {
        if (!loading) {
            loading = true;
            if (loadAsync)
                asyncOp = Application.LoadLevelAsync(levelToLoad);
            else
                Application.LoadLevel(levelToLoad);
        }
        // asyncOp.progress is passed straight into the material's "_ProgressPos" value.
        if (asyncOp != null && progressBar)
            progressBar.renderer.material.SetFloat("_ProgressPos", asyncOp.progress);
    }

    /// <summary>
    /// This object is destroyed when the target scene replaces the loading scene, which fires the
    /// pending callback. Clearing it afterwards stops a second call.
    /// </summary>
    public virtual void OnDestroy() {
        if (callbackLoaded != null) {
            callbackLoaded.Call(new object[0]);
            callbackLoaded = null;
        }
    }
}
