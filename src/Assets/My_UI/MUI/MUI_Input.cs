/*
 * Keeps static pointer state that a single MUI_Input object rewrites every frame; AddLayer and
 * SetCamera create that object on first use. Update clears the per-frame outputs, then sets
 * hitObject on a press, hitObjectUp and bUp on a release, and drag with vDrag while the button is
 * held after it has moved past dragStart. Click components compare hitObjectUp with their own
 * object to react.
 */
using UnityEngine;

// The pointer of the UI kit: each frame it reads the mouse and casts a ray on its layers.
[System.Serializable]
public class MUI_Input : MonoBehaviour {
	public static GameObject hitObject;
	public static GameObject hitObjectUp;
	public static bool bUp;
	public static bool drag;
	public static Vector3 vDrag;
	public static bool zoom;
	public static float zoomVal;
	const float dragStart = 10;

	static int layers;
	static Camera cam;
	static MUI_Input instance;
	Vector3 downPos, lastPos;
	bool down, dragging;

	public static void AddLayer(string name) {
		// Each call ORs one layer bit into the raycast mask.
		layers |= 1 << LayerMask.NameToLayer(name);
		Create();
	}

	public static void SetCamera(Camera c) {
		cam = c;
		Create();
	}

	static void Create() {
		if (!instance)
			new GameObject("MUI_Input").AddComponent(typeof(MUI_Input));
	}

	public virtual void Awake() {
		instance = this;
		hitObject = hitObjectUp = null;
		bUp = drag = zoom = false;
	}

	public virtual void Update() {
		Vector3 p = Input.mousePosition;
		hitObject = null;
		hitObjectUp = null;
		bUp = false;
		drag = false;
		vDrag = Vector3.zero;
		if (Input.GetMouseButtonDown(0)) {
			down = true;
			dragging = false;
			downPos = lastPos = p;
			hitObject = Pick(p);
		} else if (Input.GetMouseButtonUp(0)) {
			down = false;
			bUp = true;
			hitObjectUp = Pick(p);
		} else if (down && Input.GetMouseButton(0)) {
			// Distance is measured from the press position in mouse units; once past 10, dragging
			// stays true until the next press, and vDrag is the movement since the previous frame.
			if ((p - downPos).magnitude > dragStart)
				dragging = true;
			if (dragging) {
				drag = true;
				vDrag = p - lastPos;
			}
			lastPos = p;
		}
		// The wheel is read every frame, whatever the button state.
		zoomVal = Input.GetAxis("Mouse ScrollWheel");
		zoom = zoomVal != 0;
	}

	GameObject Pick(Vector3 p) {
		// Falls back to Camera.main; with no layers added the mask is 0, so the raycast hits
		// nothing.
		Camera c = cam ? cam : Camera.main;
		if (!c)
			return null;
		RaycastHit hit;
		if (Physics.Raycast(c.ScreenPointToRay(p), out hit, 10000, layers))
			return hit.collider.gameObject;
		return null;
	}
}
