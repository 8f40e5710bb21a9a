using UnityEngine;

// While an object with this component is active, the battle camera does not move.
[System.Serializable]
public class LockCameraMove : MonoBehaviour {
	public static bool activated;

	public virtual void OnEnable() {
		activated = true;
	}

	public virtual void OnDisable() {
		activated = false;
	}
}
