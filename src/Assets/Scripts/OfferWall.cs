/*
 * Runs a single offer wall that grants gold for installing listed apps. Update waits until the
 * game config download has finished and succeeded, then reads the offers from config keys and
 * marks those already rewarded from ObscuredPrefs. For each unrewarded offer it spawns a
 * CheckAppInstalled object, whose result arrives through OnCheckAppInstalledResult. When every
 * result is in, the check finishes and the open button is shown; when nothing is left to reward,
 * it finishes at once with the button hidden. A one-shot refresh callback fires when the check
 * finishes. InstallApp opens the install link and resets this state, so Update repeats the whole
 * check. Icon textures are downloaded on request and kept in a static cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class OfferWallItem
{
	public string id = "";
	public string bundleID = "";
	public string installLink = "";
	public string name = "";
	public string description = "";
	public string iconFile = "";
	public int goldReward = 0;
	
	/// <summary>
	/// Set when a CheckAppInstalled result for this offer arrives; rewarded offers are never
	/// checked.
	/// </summary>
	public bool installedCheckReceived = false;
	public bool installed = false;

	public bool rewarded = false;

	/// <summary>
	/// Set when a download fails, or when the texture cache holds a null texture for this icon
	/// file.
	/// </summary>
	public Texture iconTexture = null;
	public bool iconTextureDownloadFailed = false;
}

[Serializable]
public class OfferTextureCache
{
	public string iconFile = "";
	public Texture iconTexture = null;

	public OfferTextureCache(string file, Texture texture)
	{
		iconFile = file;
		iconTexture = texture;
	}
}

[Serializable]
public class OfferWall: MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; each later copy destroys its own GameObject.
	/// </summary>
	[NonSerialized]	public static OfferWall instance = null;

	protected OfferWallItem[] offerItems = new OfferWallItem[0];

	protected bool openButtonIsVisible = false;

	protected bool appInstalledCheckStarted = false;
	protected bool appInstalledCheckFinished = false;

	protected Boo.Lang.ICallable callbackAfterRefresh = null;

	/// <summary>
	/// While true, Update skips all work.
	/// </summary>
	protected bool firstCheckDateNotShow = false;

	/// <summary>
	/// Static, so entries outlive any wall instance and a rebuilt offer list reuses icons already
	/// fetched.
	/// </summary>
	[NonSerialized]	protected static List<OfferTextureCache> textureCache = new List<OfferTextureCache>(); // to maintain f5


	/// <summary>
	/// With no game save the button is always hidden.
	/// </summary>
	public virtual bool IsOpenButtonVisible() { return Player.HaveGameSave() ? openButtonIsVisible : false; }

	public virtual OfferWallItem[] GetOfferItems() { return offerItems; }

	public virtual bool IsInitializationFinished() {return appInstalledCheckFinished; }

	/// <summary>
	/// Stores the reward amount under OfferRewarded_ plus the offer id. IsAppRewardGiven checks
	/// only that this key exists, so the offer stays rewarded across restarts. No gold is added in
	/// this method.
	/// </summary>
	public virtual void GiveAppReward(OfferWallItem offer)
	{
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("OfferRewarded_" + offer.id, offer.goldReward);
		offer.rewarded = true;

		if (!IsAnyNotRewardedOffer()) openButtonIsVisible = false;
	}

	public static bool IsEditorFakeInstalled(string bundleID)
	{
		// The TestAppInstalled_ key is created as 0 if absent, so a bundle reads as not installed
		// until FakeEditorInstall sets it to 1.
		if (!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("TestAppInstalled_" + bundleID))
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("TestAppInstalled_" + bundleID, 0);
		return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("TestAppInstalled_" + bundleID) != 0;
	}
	public static void FakeEditorInstall(string bundleID)
	{
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("TestAppInstalled_" + bundleID, 1);
	}

	public virtual IEnumerator InstallApp(OfferWallItem offer, Boo.Lang.ICallable callbackRefresh)
	{
		// After half a second, clears the offers and both check flags so the next Update reloads
		// the offers and rechecks installs. callbackRefresh is kept and called when that recheck
		// finishes.
		Application.OpenURL(offer.installLink);

		yield return new WaitForSeconds(0.5f);

		offerItems = new OfferWallItem[0];
		openButtonIsVisible = false;

		appInstalledCheckStarted = false;
		appInstalledCheckFinished = false;
		callbackAfterRefresh = callbackRefresh;
	}


// ------------------------------------ runtime functions

	public virtual void Awake()
	{
		if (instance == null)
			instance = this;
		else Destroy(this.gameObject); // allow one wall
	}

	public virtual void OnDestroy()
	{
		if (instance == this) instance = null; // unregister instance if it was registered
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if (firstCheckDateNotShow) return;

		if (!appInstalledCheckStarted)
		{
			// get config first
			if (!GameConfig.IsConfigDownloadAttemptFinished() || !GameConfig.IsCurrentConfigDownloadConnectionSucceeded())
				return;

			appInstalledCheckStarted = true;

			offerItems = ReadOffersFromConfig();
			StartCheckOfferInstalledRewarded();

			// if all rewarded - then we can skip this step
			if (!IsAnyNotRewardedOffer())
			{
				openButtonIsVisible = false;

				appInstalledCheckFinished = true;
				if (callbackAfterRefresh != null)
				{
					callbackAfterRefresh.Call(new object[0]);
					callbackAfterRefresh = null;
				}
			}
		}

		if (appInstalledCheckStarted && !appInstalledCheckFinished)
		{
			// Once every unrewarded offer has a result, the button is shown even if none of those
			// apps is installed.
			if (AreAllInstallCheckReceived())
			{
				appInstalledCheckFinished = true;
				openButtonIsVisible = true;

				if (callbackAfterRefresh != null)
				{
					callbackAfterRefresh.Call(new object[0]);
					callbackAfterRefresh = null;
				}
			}
		}
	}

// ------------------------ inner

	protected virtual bool IsAppRewardGiven(OfferWallItem offer)
	{
		return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("OfferRewarded_" + offer.id);
	}

	/// <summary>
	/// Parses keys in the order GameConfig returns them. Each ID key starts a new offer and the
	/// keys after it fill that offer, so keys before the first ID only log an error. Name and
	/// description take the current language, falling back to EN only while still empty. Bundle id
	/// and link come only from the active platform's keys, and offers left with an empty bundleID
	/// are dropped. For example, an offer with only Google keys is dropped on an Amazon build.
	/// </summary>
	protected virtual OfferWallItem[] ReadOffersFromConfig()
	{
		const string configKeyPrefix = "OfferWall_";
		const string configKeyNameStart = "Name_";
		const string configKeyDescStart = "Description_";

		TwoStringArrays ret = GameConfig.GetConfigKeysAndValuesStartingWith(configKeyPrefix);
		string[] keys = ret.array1;
		string[] values = ret.array2;

		OfferWallItem currentOffer = null;

		List<OfferWallItem> offers = new List<OfferWallItem>();

		string currentLanguage = Trl.GetLanguage();
		string keyLanguage = null;

		for (int i = 0; i < keys.Length; i++)
		{
			string key = keys[i].Substring(configKeyPrefix.Length);

			if (currentOffer == null && !String.Equals(key, "ID", StringComparison.OrdinalIgnoreCase))
				Debug.LogError("Missing OfferWall_ID in GameConfig");
			else if (String.Equals(key,"ID", StringComparison.OrdinalIgnoreCase))
			{
				currentOffer = new OfferWallItem();
				offers.Add (currentOffer);
				currentOffer.id = values[i];
			}
			else if (key.StartsWith(configKeyNameStart, StringComparison.OrdinalIgnoreCase))
			{ // read daily offer Name_LANG - e.g. "Name_EN"
				keyLanguage = key.Substring(configKeyNameStart.Length);
				// current language always wins, EN only when nothing set yet
				if (String.Equals(keyLanguage, currentLanguage, StringComparison.OrdinalIgnoreCase) || String.Equals(keyLanguage, "EN", StringComparison.OrdinalIgnoreCase) && currentOffer.name.Length == 0)
					currentOffer.name = values[i];
			}
			else if (key.StartsWith (configKeyDescStart, StringComparison.OrdinalIgnoreCase))
			{ // read daily offer Description_LANG - e.g. "Description_EN"
				keyLanguage = key.Substring(configKeyDescStart.Length);
				// current language always wins, EN only when nothing set yet
				if (String.Equals(keyLanguage, currentLanguage, StringComparison.OrdinalIgnoreCase) || String.Equals(keyLanguage, "EN", StringComparison.OrdinalIgnoreCase) && currentOffer.description.Length == 0)
					currentOffer.description = values[i].Replace("\\n", "\n");
			}
			else if (String.Equals(key, "GoogleBundleID", StringComparison.OrdinalIgnoreCase))
			{
				if (Platform.google) currentOffer.bundleID = values[i];
			}
			else if (String.Equals(key, "GoogleLink", StringComparison.OrdinalIgnoreCase))
			{
				if (Platform.google) currentOffer.installLink = values[i];
			}
			else if (String.Equals(key, "AmazonAppstoreBundleID", StringComparison.OrdinalIgnoreCase))
			{
				if (Platform.amazonAppstore) currentOffer.bundleID = values[i];
			}
			else if (String.Equals(key, "AmazonAppstoreLink", StringComparison.OrdinalIgnoreCase))
			{
				if (Platform.amazonAppstore) currentOffer.installLink = values[i];
			}
			else if (String.Equals(key, "AmazonUndergroundBundleID", StringComparison.OrdinalIgnoreCase))
			{
				if (Platform.amazonUnderground) currentOffer.bundleID = values[i];
			}
			else if (String.Equals(key, "AmazonUndergroundLink", StringComparison.OrdinalIgnoreCase))
			{
				if (Platform.amazonUnderground) currentOffer.installLink = values[i];
			}
			else if (String.Equals(key, "Icon", StringComparison.OrdinalIgnoreCase))
			{
				currentOffer.iconFile = values[i];

				// loaded before?
				for (int j=0; j<textureCache.Count; j++)
					if (String.Equals(currentOffer.iconFile, textureCache[j].iconFile, StringComparison.OrdinalIgnoreCase))
					{
						currentOffer.iconTexture = textureCache[j].iconTexture;
						if (!textureCache[j].iconTexture)
							currentOffer.iconTextureDownloadFailed = true;
					}
			}
			else if (String.Equals(key, "Reward", StringComparison.OrdinalIgnoreCase)) int.TryParse(values[i], out currentOffer.goldReward);
		}

		// The index advances only when nothing is removed, so adjacent offers without a bundle id
		// are all dropped.
		for (int i=0; i<offers.Count; )
		{
			if (offers[i].bundleID.Length == 0)
			{
				offers.RemoveAt(i);
			}
			else i++;
		}

		return offers.ToArray();
	}

	public virtual OfferWallItem GetOfferByID(string id)
	{
		// Ids match exactly and case-sensitively; null when absent.
		for (int i=0; i<offerItems.Length; ++i) if (id == offerItems[i].id)
				return offerItems[i];
		return null;
	}

	/// <summary>
	/// Loads the rewarded flag for each offer. Each unrewarded offer gets its install state reset
	/// and a new GameObject with CheckAppInstalled, which carries the offer id back as customParam
	/// to the result callback.
	/// </summary>
	protected virtual void StartCheckOfferInstalledRewarded()
	{
		for (int i=0; i<offerItems.Length; ++i)
		{
			offerItems[i].rewarded = IsAppRewardGiven(offerItems[i]);
			if (offerItems[i].rewarded) continue;

			offerItems[i].installedCheckReceived = false;
			offerItems[i].installed = false;

			GameObject checkObject = new GameObject();
			checkObject.name = "CheckAppInstalled " + offerItems[i].id;
			var check = (CheckAppInstalled) checkObject.AddComponent(typeof(CheckAppInstalled));
			check.bundleID = offerItems[i].bundleID;
			check.customParam = offerItems[i].id;
			check.resultCallback = OnCheckAppInstalledResult;
		}
	}

	protected virtual bool AreAllInstallCheckReceived()
	{
		// Rewarded offers need no result, and an empty offer list counts as all received.
		for (int i=0; i<offerItems.Length; ++i) if (!offerItems[i].rewarded && !offerItems[i].installedCheckReceived) return false;
		return true;
	}

	protected virtual bool IsAnyNotRewardedOffer()
	{
		for (int i=0; i<offerItems.Length; ++i) if (!offerItems[i].rewarded) return true;
		return false;
	}

	protected virtual void OnCheckAppInstalledResult(CheckAppInstalled check)
	{
		// Results for ids no longer in offerItems, such as after InstallApp cleared the list, are
		// logged and ignored.
		OfferWallItem offer = GetOfferByID(check.customParam);
		if (offer == null)
			Debug.LogError("OnCheckAppInstalledResult - invalid id=" + check.customParam);
		else
		{
			offer.installedCheckReceived = true;
			offer.installed = check.isInstalled;
		}
	}

	/// <summary>
	/// Fetches the icon from the config server address, converted by GetUrlWithSecureProtocol,
	/// followed by the icon file. Without a GameConfig instance it fails and nothing is cached. A
	/// failure is cached with a null texture so ReadOffersFromConfig marks the offer failed next
	/// time; a success caches the texture for reuse.
	/// </summary>
	public virtual IEnumerator DownloadIconTexture(OfferWallItem offer)
	{
		if (!GameConfig.instance)
		{
			offer.iconTextureDownloadFailed = true;
			yield break;
		}

		Debug.Log ("Downloading offer texture from " + CloudSave_Utils.GetUrlWithSecureProtocol(GameConfig.instance.serverUrl) + "/" + offer.iconFile);

		WWW www = new WWW(CloudSave_Utils.GetUrlWithSecureProtocol(GameConfig.instance.serverUrl) + "/" + offer.iconFile);
		yield return www;

		if (!String.IsNullOrEmpty(www.error))
		{
			Debug.Log("Downloading offer texture " + GameConfig.instance.serverUrl + "/" + offer.iconFile + " failed");
			offer.iconTextureDownloadFailed = true;
			textureCache.Add(new OfferTextureCache(offer.iconFile, null)); // dont download multiple times
			yield break;
		}

		Debug.Log("Texture " + GameConfig.instance.serverUrl + "/" + offer.iconFile + " downloaded");
		offer.iconTexture = www.texture;
		textureCache.Add(new OfferTextureCache(offer.iconFile, offer.iconTexture));
	}

};
