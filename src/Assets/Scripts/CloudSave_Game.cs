/*
 * Connects the game to a cloud-save interface by overriding its hooks. It supplies identity
 * strings, scene and UI lookups, and save export, import and comparison, mostly by forwarding to
 * Player. Scene-name checks decide when local changes may be sent (any scene except "loading") and
 * when the conflict dialog may appear (only in "mainmenu").
 */
using System;
using UnityEngine;

[Serializable]
public class CloudSave_Game : CloudSave_GameInterface
{
	[NonSerialized]
	public static string gameID = "HexHeroes";
	[NonSerialized]
	public static string gameVersion = "1.0.0.0";

	public CloudSave_Game()
	{
	}

	/// <summary>
	/// Cloud saving is enabled unless Platform.testVersionWithoutSaves is set.
	/// </summary>
	public static bool IsCloudEnabled()
	{
		bool enabled = false;
		if (!Platform.testVersionWithoutSaves)
		{
			enabled = true;
		}
		return enabled;
	}

	public override string GetTextsLanguageID()
	{
		return Trl.GetLanguage();
	}

	public override string GetGameID()
	{
		return CloudSave_Game.gameID;
	}

	public override string GetGameVersion()
	{
		return CloudSave_Game.gameVersion;
	}

	public override void BackToMainMenuScene()
	{
		Application.LoadLevel(LoadingLevel.levelMainMenu);
	}

	public override string GetSaveName()
	{
		return "gameplay";
	}

	/// <summary>
	/// Returns null when either the camera object or the nested status-text path is missing, so
	/// callers must handle null.
	/// </summary>
	public override GameObject GetCloudStatusLineObject()
	{
		var gameObject = GameObject.Find("MUI_Camera");
		if (!gameObject)
		{
			return null;
		}
		var transform = gameObject.transform.Find("MainScreen/Anchor Lower Right/Cloud_Status_Text");
		if (!transform)
		{
			return null;
		}
		return transform.gameObject;
	}

	public override bool CanSendChangedLocalSaveInCurrentLevel()
	{
		bool canSend = false;
		// The comparison ignores case, so "Loading" also blocks sending.
		if (!String.Equals(Application.loadedLevelName, "loading", StringComparison.OrdinalIgnoreCase))
		{
			canSend = true;
		}
		return canSend;
	}

	/// <summary>
	/// Returns true only after hiding the other menus and activating the conflict panel. Returns
	/// false outside the main menu or when either object is missing.
	/// </summary>
	public override bool ShowCloudSavesConflictMessageBox()
	{
		bool shown = false;
		if (String.Equals(Application.loadedLevelName, "mainmenu", StringComparison.OrdinalIgnoreCase))
		{
			var gameObject = GameObject.Find("MUI_Camera");
			if (!gameObject)
			{
				shown = false;
			}
			else
			{
				var transform = gameObject.transform.Find("CloudConflictMessage");
				if (!transform)
				{
					shown = false;
				}
				else
				{
					// The hide component is looked up on MUI_Camera itself, not on the panel. If
					// it is absent, the panel is still shown.
					var component = gameObject.GetComponent("MUI_setup_ShowHide");
					if (component)
					{
						component.SendMessage("MUISetupHideAll", true, SendMessageOptions.DontRequireReceiver);
					}
					transform.gameObject.SetActive(true);
					shown = true;
				}
			}
		}
		return shown;
	}

	public override void PlaySound(CloudSave_GameInterface.SoundType sndType)
	{
		if (sndType == CloudSave_GameInterface.SoundType.CloudSavesSoundConflict)
		{
			MUI_Sound.Play(eSoundMUI.CloudSavesSoundConflict);
		}
	}

	public override void OnShowCloudScreens()
	{
	}

	public override bool IsShowImportFromOldCloudButton()
	{
		return false;
	}

	public override void OnImportFromOldCloud()
	{
	}

	public override bool IsShowFirstTimeLoginImportOldCloudMessage()
	{
		return false;
	}

	public override uint GetSaveCloudUserId()
	{
		return Player.GetSaveCloudUserId();
	}

	public override string ExportGameSave()
	{
		return Player.ExportCloudSave();
	}

	/// <summary>
	/// The import runs first, so the ad update that follows runs after the save data has changed.
	/// </summary>
	public override void ImportGameSave(string cloudSave)
	{
		Player.ImportCloudSave(cloudSave);
		AdsManager.UpdateRemovedAds();
	}

	public override void DeleteLocalSaveOnRegister()
	{
		Player.DeleteSaveOnRegisterNewCloudAccount();
	}

	public override string GetSavePreviewLabels()
	{
		return Player.GetSavePreviewLabels();
	}

	public override string GetSavePreview(string save)
	{
		return Player.GetSavePreview(save);
	}

	/// <summary>
	/// Trimming first makes saves that differ only in surrounding whitespace compare as Same; for
	/// example, "  " against "" gives Same. An empty local save against a non-empty remote gives
	/// NewerRemote, and an empty remote gives NewerLocal. Only two different non-empty saves reach
	/// Player.CompareSave.
	/// </summary>
	public override CloudSave_GameInterface.CompareSaveResult CompareSave(string save1, string save2)
	{
		save1 = save1.Trim();
		save2 = save2.Trim();
		if (save1 == save2)
		{
			return CloudSave_GameInterface.CompareSaveResult.Same;
		}
		else if (save1.Length == 0)
		{
			if (save2.Length <= 0)
			{
				return CloudSave_GameInterface.CompareSaveResult.Same;
			}
			else
			{
				return CloudSave_GameInterface.CompareSaveResult.NewerRemote;
			}
		}
		else if (save2.Length == 0)
		{
			return CloudSave_GameInterface.CompareSaveResult.NewerLocal;
		}
		else
		{
			return Player.CompareSave(save1, save2);
		}
	}
}
