/*
 * Activates or deactivates its game object in Awake based on the Platform flags and the showIf
 * switches. The object is shown if any enabled switch matches the running platform and hidden
 * otherwise. With destroyIfNotShow, a hidden object is destroyed instead of being kept inactive.
 */
using UnityEngine;

[System.Serializable]
public class PlatformCondition : MonoBehaviour
{
    public bool showIfGoogle;
    public bool showIfAmazonUnderground;
    public bool showIfAmazonAppstore;
    public bool showIfAndroidOtherNoCommerce;
    public bool showIfAndroidOtherWithCommerce;
    public bool showIfWindowsPhone;
    public bool showIfWindowsStore;
    public bool showIfWindowsSteam;
    public bool showIfWindowsOther;
    public bool showIfIOS;
    public bool showIfMacOsAppStore;
    public bool showIfMacOsSteam;
    public bool showIfLinuxSteam;
    public bool destroyIfNotShow;


    /// <summary>
    /// Every switch defaults to true, so an unconfigured component shows the object on all the
    /// platforms it checks; destroyIfNotShow defaults to false.
    /// </summary>
    public PlatformCondition()
    {
            this.showIfGoogle = true;
            this.showIfAmazonUnderground = true;
            this.showIfAmazonAppstore = true;
            this.showIfAndroidOtherNoCommerce = true;
            this.showIfAndroidOtherWithCommerce = true;
            this.showIfWindowsPhone = true;
            this.showIfWindowsStore = true;
            this.showIfWindowsSteam = true;
            this.showIfWindowsOther = true;
            this.showIfIOS = true;
            this.showIfMacOsAppStore = true;
            this.showIfMacOsSteam = true;
            this.showIfLinuxSteam = true;
    }

    public virtual void Awake()
    {

        var show = false;

        if (showIfGoogle && Platform.google)
            show = true;

        if (showIfAmazonUnderground && Platform.amazonUnderground)
        {
            show = true;
        }

        if (showIfAmazonAppstore && Platform.amazonAppstore)
        {
            show = true;
        }

        // One switch covers two platform flags; either androidAppsClub or androidLeTang is enough.
        if (showIfAndroidOtherNoCommerce)
            if (Platform.androidAppsClub || Platform.androidLeTang)
        {
            show = true;
        }

        if (showIfAndroidOtherWithCommerce && Platform.androidXiaomi)
        {
            show = true;
        }


        if (showIfWindowsPhone && Platform.winPhone)
        {
            show = true;
        }
        if (showIfWindowsStore && Platform.winStore)
        {
            show = true;
        }

        // Standalone builds are split by Platform.steam, so a Windows standalone build matches
        // either the steam switch or the other switch, not both.
        if (showIfWindowsSteam && Platform.winStandalone && Platform.steam)
        {
            show = true;
        }

        if (showIfWindowsOther && Platform.winStandalone && !Platform.steam)
        {
            show = true;
        }

        if (showIfIOS && Platform.iOS)
        {
            show = true;
        }

        if (showIfMacOsAppStore && Platform.macOsStandalone && !Platform.steam)
        {
            show = true;
        }

        if (showIfMacOsSteam && Platform.macOsStandalone && Platform.steam)
        {
            show = true;
        }

        if (showIfLinuxSteam && Platform.linuxStandalone && Platform.steam)
        {
            show = true;
        }

        // Example: on iOS with showIfIOS false and no other matching switch, show stays false and
        // the object is deactivated.
        gameObject.SetActive(show);

        if ((!gameObject.activeSelf) && destroyIfNotShow)
            Destroy(gameObject);
    }
}
