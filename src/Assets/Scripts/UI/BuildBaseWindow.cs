using UnityEngine;

// The base building window; while a building is dragged, the camera does not pan.
[System.Serializable]
public class BuildBaseWindow : MonoBehaviour {
	public static bool drag;
}
