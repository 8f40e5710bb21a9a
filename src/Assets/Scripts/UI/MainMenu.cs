/*
 * Runs the main menu scene. Start builds the language picker and fills in the version texts, and
 * it keeps the update notice hidden until Update sees the config download succeed. Update also
 * switches to the new-language screen when new language info arrives. OnStartGame, OnExit and
 * OnCloud share the loading flag, so only the first of them to pass its checks fades out and
 * leaves. SetLanguage re-translates Localization components, and UpdateCreditsText lays out the
 * credits once.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class MainMenu : MonoBehaviour {
    public GameObject mainScreen;
    public GameObject textLoading;
    public TextMesh versionText;
    public TextMesh versionUnderscore;
    public TextMesh versionInfo;
    public GameObject newLanguageChangeScreen;
    public TextMesh newLanguageChangeText;
    public GameObject langButtonArea;
    public GameObject langButtonPrefab;
    public GameObject langButtonBack;
    public TextMesh specialVersionInfo;
    public TextMesh updateAvailableInfo;
    public GameObject creditsAnchor;
    public GameObject creditsScroller;
    public GameObject creditsAnchorTop;
    public TextMesh creditsText;
    public GameObject creditsBkg;
    /// <summary>
    /// Row k holds k+1 positions: k language buttons followed by the back button. The values are
    /// scaled by extents/3, so 3 reaches the edge of langButtonArea. Row 4, for example, makes a
    /// 2x2 grid at x ±1.1 and y 2 and 0.75, with the back button at (0, -0.6).
    /// </summary>
    public Vector2[][] langPositions = new Vector2[][] {
        new Vector2[] { new Vector2(0f, 2f) },
        new Vector2[] { new Vector2(0f, 2f), new Vector2(0f, 0.65f) },
        new Vector2[] { new Vector2(0f, 2f), new Vector2(0f, 0.75f), new Vector2(0f, -0.6f) },
        new Vector2[] { new Vector2(0f, 2f), new Vector2(0f, 0.75f), new Vector2(0f, -0.5f), new Vector2(0f, -1.85f) },
        new Vector2[] { new Vector2(-1.1f, 2f), new Vector2(1.1f, 2f), new Vector2(-1.1f, 0.75f), new Vector2(1.1f, 0.75f), new Vector2(0f, -0.6f) },
        new Vector2[] { new Vector2(-1.1f, 2f), new Vector2(1.1f, 2f), new Vector2(-1.1f, 0.75f), new Vector2(1.1f, 0.75f), new Vector2(0f, -0.5f), new Vector2(0f, -1.85f) },
        new Vector2[] { new Vector2(-1.1f, 2f), new Vector2(1.1f, 2f), new Vector2(-1.1f, 0.75f), new Vector2(1.1f, 0.75f), new Vector2(-1.1f, -0.5f), new Vector2(1.1f, -0.5f), new Vector2(0f, -1.85f) },
        new Vector2[] { new Vector2(-2.1f, 2f), new Vector2(0f, 2f), new Vector2(2.1f, 2f), new Vector2(-2.1f, 0.75f), new Vector2(0f, 0.75f), new Vector2(2.1f, 0.75f), new Vector2(0f, -0.5f), new Vector2(0f, -1.85f) },
        new Vector2[] { new Vector2(-2.1f, 2f), new Vector2(0f, 2f), new Vector2(2.1f, 2f), new Vector2(-2.1f, 0.75f), new Vector2(0f, 0.75f), new Vector2(2.1f, 0.75f), new Vector2(-1.1f, -0.5f), new Vector2(1.1f, -0.5f), new Vector2(0f, -1.85f) },
        new Vector2[] { new Vector2(-2.1f, 2f), new Vector2(0f, 2f), new Vector2(2.1f, 2f), new Vector2(-2.1f, 0.75f), new Vector2(0f, 0.75f), new Vector2(2.1f, 0.75f), new Vector2(-2.1f, -0.5f), new Vector2(0f, -0.5f), new Vector2(2.1f, -0.5f), new Vector2(0f, -1.85f) },
        new Vector2[] { new Vector2(-2.1f, 2.5f), new Vector2(0f, 2.5f), new Vector2(2.1f, 2.5f), new Vector2(-2.1f, 1.25f), new Vector2(0f, 1.25f), new Vector2(2.1f, 1.25f), new Vector2(-2.1f, 0f), new Vector2(0f, 0f), new Vector2(2.1f, 0f), new Vector2(0f, -1.25f), new Vector2(0f, -2.6f) },
        new Vector2[] { new Vector2(-2.1f, 2.5f), new Vector2(0f, 2.5f), new Vector2(2.1f, 2.5f), new Vector2(-2.1f, 1.25f), new Vector2(0f, 1.25f), new Vector2(2.1f, 1.25f), new Vector2(-2.1f, 0f), new Vector2(0f, 0f), new Vector2(2.1f, 0f), new Vector2(-1.1f, -1.25f), new Vector2(1.1f, -1.25f), new Vector2(0f, -2.6f) },
        new Vector2[] { new Vector2(-2.1f, 2.5f), new Vector2(0f, 2.5f), new Vector2(2.1f, 2.5f), new Vector2(-2.1f, 1.25f), new Vector2(0f, 1.25f), new Vector2(2.1f, 1.25f), new Vector2(-2.1f, 0f), new Vector2(0f, 0f), new Vector2(2.1f, 0f), new Vector2(-2.1f, -1.25f), new Vector2(0f, -1.25f), new Vector2(2.1f, -1.25f), new Vector2(0f, -2.6f) },
        new Vector2[] { new Vector2(-2.1f, 2.5f), new Vector2(0f, 2.5f), new Vector2(2.1f, 2.5f), new Vector2(-2.1f, 1.25f), new Vector2(0f, 1.25f), new Vector2(2.1f, 1.25f), new Vector2(-2.1f, 0f), new Vector2(0f, 0f), new Vector2(2.1f, 0f), new Vector2(-2.1f, -1.25f), new Vector2(0f, -1.25f), new Vector2(2.1f, -1.25f), new Vector2(-2.1f, -2.5f), new Vector2(2.1f, -2.5f) }
    };
    /// <summary>
    /// Never cleared, so once one action starts leaving the menu, later presses do nothing.
    /// </summary>
    private bool loading;
    private bool checkUpdateAvailableInfo;
    private bool creditsUpdated;

    public virtual void Start() {
        FillLanguagesScreen();
        if (specialVersionInfo && Platform.testVersionWithoutSaves)
            specialVersionInfo.text = "INTERNAL TESTING VERSION";
        if (updateAvailableInfo) {
            updateAvailableInfo.gameObject.SetActive(false);
            checkUpdateAvailableInfo = true;
        }
        if (versionText) {
            versionText.text = Trl.Get("tVerPrefix") + " " + GameConfig.GetApplicationVersion();
            // Adds underscores until their rendered width reaches the version text's width, with a
            // cap of 16 (the first one plus at most 15).
            if (versionUnderscore && versionUnderscore.gameObject.activeSelf) {
                versionUnderscore.text = "_";
                for (var count = 0; versionUnderscore.renderer.bounds.size.x < versionText.renderer.bounds.size.x && count < 15; count++)
                    versionUnderscore.text = versionUnderscore.text + "_";
            }
        }
        if (versionInfo) {
            string info = null;
            // A translation keyed by the version string is used first; otherwise the text is just
            // the version.
            if (Trl.Has("tVersionInfo" + GameConfig.GetApplicationVersion()))
                info = Trl.Get("tVersionInfo" + GameConfig.GetApplicationVersion());
            else
                info = "Ver. " + GameConfig.GetApplicationVersion();
            // A line tagged <net> is dropped when Platform.winStore or Platform.winPhone is set. A
            // line tagged <kbd> needs keyboardAvailable, and one tagged <android> needs
            // Platform.android. The tag is cut off by its length, so "<kbd>Press F1" becomes
            // "Press F1". The kept lines are joined with \n, with no trailing newline.
            var lines = info.Replace("\r\n", "\n").Split('\n');
            info = string.Empty;
            for (var i = 0; i < lines.Length; i++) {
                if (lines[i].StartsWith("<net>")) {
                    if (Platform.winStore || Platform.winPhone)
                        continue;
                    lines[i] = lines[i].Substring(5);
                } else if (lines[i].StartsWith("<kbd>")) {
                    if (!Platform.keyboardAvailable)
                        continue;
                    lines[i] = lines[i].Substring(5);
                } else if (lines[i].StartsWith("<android>")) {
                    if (!Platform.android)
                        continue;
                    lines[i] = lines[i].Substring(9);
                }
                if (info.Length > 0)
                    info = info + "\n";
                info = info + lines[i];
            }
            versionInfo.text = info;
        }
    }

    public virtual void Update() {
        // Runs once, after the config download connection succeeds. The flag is cleared first, so
        // a missing store link is never retried.
        if (checkUpdateAvailableInfo && GameConfig.IsCurrentConfigDownloadConnectionSucceeded()) {
            checkUpdateAvailableInfo = false;
            if (GameConfig.GetNewerApplicationVersionAvailable().Length > 0) {
                string url = string.Empty;
                if (Platform.amazonAppstore)
                    url = GameConfig.GetConfigValue("UpdatesLink_AmazonAppstore");
                else if (Platform.amazonUnderground)
                    url = GameConfig.GetConfigValue("UpdatesLink_AmazonUnderground");
                else if (Platform.google)
                    url = GameConfig.GetConfigValue("UpdatesLink_Google");
                // The notice appears only if a newer version exists and the store flag yields a
                // non-empty link. The link is sent to the notice object as a SetUrl message.
                if (url.Length > 0) {
                    updateAvailableInfo.text = Trl.GetFormat("tAppUpdateAvailableInfo", GameConfig.GetNewerApplicationVersionAvailable());
                    updateAvailableInfo.gameObject.SetActive(true);
                    updateAvailableInfo.gameObject.SendMessage("SetUrl", url);
                }
            }
        }
        // This is checked only while the main screen is active, so after the swap it does not
        // repeat every frame.
        if (mainScreen.activeSelf && GameConfig.HaveNewLanguageInfo()) {
            newLanguageChangeText.text = GameConfig.GetNewLanguageInfoMessage();
            mainScreen.SetActive(false);
            newLanguageChangeScreen.SetActive(true);
        }
    }

    public virtual IEnumerator OnStartGame() {
        if (CloudSave_Controller.Instance.IsLoggingIn())
            yield break;
        if (loading)
            yield break;
        loading = true;
        MUI_Fade.Out(0.5f);
        // Waiting just under the 0.5 second fade switches scenes as the fade ends.
        yield return new WaitForSeconds(0.49f);
        // An unfinished tutorial forces the human race and an empty mission. After that, a missing
        // base leads to the human map; otherwise the game loads levelChooseRace.
        if (!Player.IsTutorialFinished()) {
            Player.SetCurrentMission(string.Empty);
            Player.SetCurrentRace(eRace.human);
            LoadingLevel.LoadLevel(LoadingLevel.levelTutorial, false);
            yield break;
        }
        if (!Player.HasBaseForCurrentRace())
            LoadingLevel.LoadLevel(LoadingLevel.levelHumanMap, false);
        else
            LoadingLevel.LoadLevel(LoadingLevel.levelChooseRace, false);
    }

    public virtual IEnumerator OnExit() {
        if (loading)
            yield break;
        loading = true;
        // Settings are saved before the one-second fade and the quit.
        MUI_data.Save();
        MUI_Fade.Out(1f);
        yield return new WaitForSeconds(0.99f);
        Application.Quit();
    }

    public virtual IEnumerator OnCloud() {
        // Builds flagged testVersionWithoutSaves skip this. The cloud scene is loaded directly,
        // not through LoadingLevel.
        if (Platform.testVersionWithoutSaves)
            yield break;
        if (CloudSave_Controller.Instance.IsLoggingIn())
            yield break;
        if (loading)
            yield break;
        loading = true;
        MUI_Fade.Out(0.35f);
        yield return new WaitForSeconds(0.3f);
        Application.LoadLevel(CloudSave_Config.cloudSaveSceneName);
    }

    public virtual void FillLanguagesScreen() {
        // The area object only supplies layout bounds, and it is destroyed once they are read. The
        // prefab serves as a template and is destroyed after all the copies exist.
        Bounds area = langButtonArea.renderer.bounds;
        Destroy(langButtonArea);
        LocalizationInfo[] localizations = GameConfig.GetLocalizationsInfo();
        int count = localizations.Length;
        // With 14 or more localizations, count is clamped to 13, so only the first 13 languages
        // get buttons and langPositions[13] is used.
        if (count >= langPositions.Length) {
            Debug.LogError("MainMenu - not enough langPositions");
            count = langPositions.Length - 1;
        }
        Vector2[] positions = langPositions[count];
        if (positions.Length != count + 1)
            Debug.LogError("MainMenu - langPositions - invalid number of items on index=" + count);
        int i = 0;
        for (; i < count; i++) {
            // Each copy carries the language code as its click parameter and its object name. With
            // an area center x of 0 and extents.x of 6, an entry x of -1.1 lands at -1.1 * 6 / 3 =
            // -2.2.
            var button = (GameObject)Instantiate(langButtonPrefab, langButtonPrefab.transform.position, langButtonPrefab.transform.rotation);
            button.GetComponent("MUI_click_CallFunction_String").SendMessage("SetParam", localizations[i].languageCode);
            button.name = localizations[i].languageCode;
            button.transform.parent = langButtonPrefab.transform.parent;
            Vector3 buttonPosition = button.transform.position;
            buttonPosition.x = area.center.x + positions[i].x * area.extents.x / 3;
            button.transform.position = buttonPosition;
            buttonPosition = button.transform.position;
            buttonPosition.y = area.center.y + positions[i].y * area.extents.y / 3;
            button.transform.position = buttonPosition;
            ((TextMesh)button.transform.GetChild(0).GetComponent(typeof(TextMesh))).text = localizations[i].name;
        }
        // After the loop, i equals count, so the back button takes the row's last entry.
        Vector3 backPosition = langButtonBack.transform.position;
        backPosition.x = area.center.x + positions[i].x * area.extents.x / 3;
        langButtonBack.transform.position = backPosition;
        backPosition = langButtonBack.transform.position;
        backPosition.y = area.center.y + positions[i].y * area.extents.y / 3;
        langButtonBack.transform.position = backPosition;
        Destroy(langButtonPrefab);
    }

    public virtual void SetLanguage(string lan) {
        Trl.SetLanguage(lan);
        // FindObjectsOfTypeAll also returns inactive objects, so hidden menus are re-translated
        // too.
        var translators = (Localization[])Resources.FindObjectsOfTypeAll(typeof(Localization));
        Debug.Log("Set Language " + lan + "  tran len: " + translators.Length);
        for (var i = 0; i < translators.Length; i++)
            translators[i].Translate();
        if (GameConfig.instance)
            GameConfig.instance.CheckUpdateChangedLanguage(lan);
    }

    public virtual void OnApplyNewLanguageChange() {
        if (GameConfig.instance)
            GameConfig.instance.OnApplyNewLanguageChange();
    }

    public virtual void UpdateCreditsText() {
        if (!creditsText || !creditsBkg)
            return;
        var scroll = (MUI_Scroll)creditsScroller.GetComponent(typeof(MUI_Scroll));
        // Layout happens only on the first call; later calls just reset the scroll.
        if (creditsUpdated) {
            scroll.ResetScroll();
        } else {
            creditsUpdated = true;
            // The anchor scale is refreshed first, because the height change below is divided by
            // it.
            creditsAnchor.SendMessage("UpdateScale");
            float oldScaleY = creditsBkg.transform.localScale.y;
            float oldPositionY = creditsBkg.transform.localPosition.y;
            float oldTextHeight = creditsText.renderer.bounds.size.y;
            creditsText.text = Trl.Get("tCredits");
            creditsText.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
            // The background grows by the text's gain in height and never shrinks. With an old
            // scale of 4, a text height going from 2 to 10 and an anchor scale of 2, the new scale
            // is 4 + 8 / 2 = 8.
            float newScaleY = oldScaleY + Mathf.Max(creditsText.renderer.bounds.size.y - oldTextHeight, 0f) / creditsAnchor.transform.localScale.y;
            Vector3 scale = creditsBkg.transform.localScale;
            scale.y = newScaleY;
            creditsBkg.transform.localScale = scale;
            creditsBkg.SendMessage("Calculate", SendMessageOptions.DontRequireReceiver);
            // The background is moved down by half its growth, as read after Calculate; in the
            // example it moves down by 2.
            float newPositionY = oldPositionY - (creditsBkg.transform.localScale.y - oldScaleY) / 2f;
            Vector3 position = creditsBkg.transform.localPosition;
            position.y = newPositionY;
            creditsBkg.transform.localPosition = position;
            Vector2 size = scroll.size;
            float backgroundHeight = creditsBkg.renderer.bounds.size.y;
            // The scroll range is the overflow beyond the visible height plus 3, in anchor units,
            // plus 3, then doubled. A background of 20, a visible height of 12 and an anchor scale
            // of 2 give (20 - 12 + 3) / 2 + 3 = 8.5, which becomes 17.
            float visibleHeight = (creditsAnchorTop.transform.position.y - creditsAnchor.transform.position.y) * 2;
            size.y = Mathf.Max(backgroundHeight - visibleHeight + 3, 0f);
            size.y = size.y / creditsAnchor.transform.localScale.y;
            size.y = size.y + 3;
            scroll.SetSize(size * 2f);
            scroll.SetSizeMinY(0f);
            scroll.ResetScroll();
        }
    }
}
