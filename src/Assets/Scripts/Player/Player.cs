/*
 * Keeps the player's profile in static fields that are filled lazily: every getter and mutator
 * calls Load first, and on its first call Load parses the JSON text stored in PlayerPrefs under
 * saveKey, or starts from an empty object. LoadSave reads the flat numbers itself and hands the
 * nested objects to Scrolls, Upgrades, MissionManager and TeamColorManager. GetSave collects the
 * same pieces back into one object, which SaveToDisk writes and ExportCloudSave returns as text.
 * Mutators such as AddGold, SetCurrentRace and SetTutorialFinished bump the changes counter, and
 * CompareSave uses that counter alone to pick the newer of two saves.
 */
using UnityEngine;

// the player's profile: money, race, tutorial, upgrades, scrolls, mission stars and team colours, one JSON save in PlayerPrefs
[System.Serializable]
public class Player
{
  /// <summary>
  /// Set by SetCurrentMission and not written into the JSON save.
  /// </summary>
  [System.NonSerialized]
  public static string currentMission = string.Empty;

  private static int race;
  private static int gold;
  private static int gems;
  private static int changes;
  private static int tutorial;
  private static int cloudUserId;
  private static Scrolls scrolls;
  private static bool loaded;
  /// <summary>
  /// The PlayerPrefs key holding the whole profile as one JSON string.
  /// </summary>
  private static string saveKey = "gameplay";

  /// <summary>
  /// The setter does not bump the changes counter; SetCurrentRace does.
  /// </summary>
  public static int currentRace
  {
    get { Load(); return race; }
    set { Load(); race = value; }
  }

  // loaded on first use
  public static void Load()
  {
    if (loaded) return;
    // The flag is set before LoadSave so that sub-loaders calling back into Player.Load, such as
    // Upgrades.GetParam, return at once instead of loading again.
    loaded = true;
    LoadSave(PlayerPrefs.HasKey(saveKey) ? new JSONObject(PlayerPrefs.GetString(saveKey)) : null);
  }

  private static void LoadSave(JSONObject j)
  {
    loaded = true;
    // With no save, an empty object stands in, so the reads below find nothing and every value
    // starts at zero.
    if (!j) j = new JSONObject(JSONObject.Type.OBJECT);
    // Zeroed first so that a field absent from the save ends at zero instead of keeping the
    // previous profile's value on ClearSave or ImportCloudSave.
    race = gold = gems = changes = tutorial = cloudUserId = 0;
    j.GetField(ref race, "race");
    j.GetField(ref gold, "gold");
    j.GetField(ref gems, "gems");
    j.GetField(ref changes, "changes");
    j.GetField(ref tutorial, "tutorial");
    j.GetField(ref cloudUserId, "uid");
    scrolls = new Scrolls();
    scrolls.LoadSave(j.GetField("scrolls"));
    Upgrades.LoadSave(j.GetField("upgrades"));
    MissionManager.LoadSave(j.GetField("missions"));
    TeamColorManager.LoadSave(j.GetField("colors"));
  }

  private static JSONObject GetSave()
  {
    Load();
    JSONObject j = new JSONObject(JSONObject.Type.OBJECT);
    j.AddField("race", race);
    j.AddField("gold", gold);
    j.AddField("gems", gems);
    j.AddField("changes", changes);
    j.AddField("tutorial", tutorial);
    j.AddField("uid", cloudUserId);
    j.AddField("scrolls", scrolls.GetSave());
    j.AddField("upgrades", Upgrades.GetSave());
    j.AddField("missions", MissionManager.GetSave());
    j.AddField("colors", TeamColorManager.GetSave());
    return j;
  }

  public static void RaiseChangesCounter() { Load(); changes++; }

  public static void AddGold(int a) { Load(); gold += a; RaiseChangesCounter(); }
  public static void AddGems(int a) { Load(); gems += a; RaiseChangesCounter(); }
  public static int GetGold() { Load(); return gold; }
  public static int GetGems() { Load(); return gems; }
  public static Scrolls GetScrolls() { Load(); return scrolls; }

  public static void SetCurrentRace(eRace r) { currentRace = (int)r; RaiseChangesCounter(); }
  /// <summary>
  /// The enum name of the current race, used as a prefix for upgrade names.
  /// </summary>
  public static string GetCurrentRacePrefix() { return ((eRace)currentRace).ToString(); }
  public static void SetCurrentMission(string id) { currentMission = id; }
  /// <summary>
  /// A mission counts as done once it has at least one star.
  /// </summary>
  public static bool HasMission(string id) { Load(); return MissionManager.GetStars(id) > 0; }

  public static bool IsTutorialFinished() { Load(); return tutorial != 0; }
  public static void SetTutorialFinished(bool f) { Load(); tutorial = f ? 1 : 0; RaiseChangesCounter(); }

  public static int GetUpgrade(eUpgrade u)
  {
    UParam p = Upgrades.GetParam((int)u);
    // An id with no matching UParam reads as level 0.
    return p ? p.GetVal() : 0;
  }

  // races without a TeamSize upgrade field full teams
  public static int GetTeamSize()
  {
    string n = GetCurrentRacePrefix() + "_TeamSize";
    // A race with no "<prefix>_TeamSize" member in eUpgrade fields 9 units; otherwise the size is
    // 4 plus the level, so level 3 gives 7.
    if (!System.Enum.IsDefined(typeof(eUpgrade), n)) return 9;
    return 4 + GetUpgrade((eUpgrade)System.Enum.Parse(typeof(eUpgrade), n));
  }

  public static bool HasRemovedAds() { return GetUpgrade(eUpgrade.removeAds) > 0; }

  // the base opens with the first mission of the race
  public static bool HasBaseForCurrentRace()
  {
    MissionManager.Init();
    MissionManager m = MissionManager.instance;
    // Indexed by currentRace, so this order must follow the eRace values.
    string[] first = { m.humanFirstMission, m.greenskinFirstMission, m.elfFirstMission, m.dwarfFirstMission };
    return HasMission(first[currentRace]);
  }

  public static string GetBaseSceneName() { return HasBaseForCurrentRace() ? LoadingLevel.levelBase : LoadingLevel.levelHumanMap; }
  public static string GetBaseSceneNameFromMap() { return HasBaseForCurrentRace() ? LoadingLevel.levelBase : LoadingLevel.levelMainMenu; }

  public static void SaveToDisk()
  {
    PlayerPrefs.SetString(saveKey, GetSave().ToString());
    PlayerPrefs.Save();
  }

  public static void SaveImmediatelyAfterImportantChange() { SaveToDisk(); }

  public static bool HaveGameSave() { return PlayerPrefs.HasKey(saveKey); }

  public static void ClearSave(bool fromDisk)
  {
    // Missions are cleared and LoadSave(null) resets every field to its default. With fromDisk
    // false, PlayerPrefs keeps the old text until the next SaveToDisk overwrites it.
    MissionManager.ClearAllMembers();
    LoadSave(null);
    if (!fromDisk) return;
    PlayerPrefs.DeleteKey(saveKey);
    PlayerPrefs.Save();
  }

  public static string ExportCloudSave() { return GetSave().ToString(); }

  public static void ImportCloudSave(string save)
  {
    MissionManager.ClearAllMembers();
    // The imported profile replaces the current one and is written to disk at once.
    LoadSave(new JSONObject(save));
    SaveToDisk();
  }

  private static int GetInt(JSONObject j, string field)
  {
    int v = 0;
    // Null or unparsable text, or a missing field, gives 0.
    if (j) j.GetField(ref v, field);
    return v;
  }

  public static CloudSave_GameInterface.CompareSaveResult CompareSave(string local, string remote)
  {
    // Only the change counts are compared: local 12 against remote 9 gives NewerLocal, and equal
    // counts give Same even when the contents differ.
    int a = GetInt(new JSONObject(local), "changes");
    int b = GetInt(new JSONObject(remote), "changes");
    if (a > b) return CloudSave_GameInterface.CompareSaveResult.NewerLocal;
    if (a < b) return CloudSave_GameInterface.CompareSaveResult.NewerRemote;
    return CloudSave_GameInterface.CompareSaveResult.Same;
  }

  public static string GetSavePreview(string save)
  {
    JSONObject j = new JSONObject(save);
    // Three lines (stars, gold, gems), in the order of GetSavePreviewLabels.
    return MissionManager.GetStarsFromSave(j ? j.GetField("missions") : null) + "\n" + GetInt(j, "gold") + "\n" + GetInt(j, "gems");
  }

  public static string GetSavePreviewLabels() { return Trl.Get("tStars") + "\n" + Trl.Get("tGold") + "\n" + Trl.Get("tGems"); }

  public static uint GetSaveCloudUserId() { Load(); return (uint)cloudUserId; }

  public static void DeleteSaveOnRegisterNewCloudAccount() { ClearSave(true); }
}
