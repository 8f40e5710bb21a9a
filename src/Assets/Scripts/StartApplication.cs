/*
 * Initializes AntiCheat and KeyboardShortcuts in Awake. Start then waits one frame. If the steam
 * flag is set but SteamManager is not initialized, it stops and shows a window whose button quits.
 * Otherwise it sets the frame rate, waits, and loads either the cloud-save scene or the main menu.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StartApplication : MonoBehaviour
{
    public GameObject loadingText;
    public GameObject steamNotInitializedWindow;

    public virtual void Awake()
    {
        AntiCheat.Initialize();
        KeyboardShortcuts.Init();
    }

    public virtual IEnumerator Start()
    {

        var targetFrameRatePc = 60;
        var targetFrameRateAndroid = 30;

        yield return null;

        if (Platform.steam && !SteamManager.Initialized)
        {
            loadingText.SetActive(false);
            steamNotInitializedWindow.SetActive(true);
            yield break;
        }

        // Desktop and store builds target 60 fps; all other platforms get 30 fps and keep the
        // screen awake.
        if (Platform.winStore || Platform.winStandalone || Platform.macOsStandalone || Platform.linuxStandalone)
            Application.targetFrameRate = targetFrameRatePc;
        else
        {
            Application.targetFrameRate = targetFrameRateAndroid;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        // On Android with ads still active the wait is 2.5 seconds; otherwise it is ten frames.
        if (Platform.android && !Platform.noAds && !Player.HasRemovedAds())
        {
            yield return new WaitForSeconds(2.5f);
        }
        else
        {
            int i = 0;
            while (i < 10)
            {
                yield return null;
                i++;
            };
        }

        if (CloudSave_Game.IsCloudEnabled())
            Application.LoadLevel(CloudSave_Config.cloudSaveSceneName);
        else
            Application.LoadLevel(LoadingLevel.levelMainMenu);
    }

    public virtual void OnClickConfirmSteamNotInitialized()
    {
        Application.Quit();
    }
}
