/// <summary>
/// Names the UI kit's sounds; its only member is numbered 0.
/// </summary>
[System.Serializable]
public enum eSoundMUI {
	CloudSavesSoundConflict = 0,
}
