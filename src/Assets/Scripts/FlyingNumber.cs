/*
 * Show builds an object with a red TextMesh that reads minus the rounded value. Update moves it up
 * by speed units per second, turns it to the CameraMove.t rotation when there is one, and fades
 * alpha linearly from 1 to 0 over lifeTime. For example, at 0.75 s alpha is 0.5 and it has risen
 * 1.5 units.
 */
using UnityEngine;

// The damage number that rises over a hit unit and fades.
[System.Serializable]
public class FlyingNumber : MonoBehaviour {
	public float speed = 2;
	public float lifeTime = 1.5f;
	float time;

	public static void Show(float val, Vector3 pos) {
		GameObject go = new GameObject("FlyingNumber");
		go.transform.position = pos;
		go.AddComponent(typeof(MeshRenderer));
		TextMesh text = go.AddComponent(typeof(TextMesh)) as TextMesh;
		// Mathf.Round sends halves to the even integer, so 12.5 shows as -12.
		text.text = "-" + Mathf.Round(val);
		text.color = Color.red;
		go.AddComponent(typeof(FlyingNumber));
	}

	public virtual void Update() {
		time += Time.deltaTime;
		transform.position += Vector3.up * speed * Time.deltaTime;
		if (CameraMove.t)
			transform.rotation = CameraMove.t.rotation;
		TextMesh text = GetComponent(typeof(TextMesh)) as TextMesh;
		Color c = text.color;
		c.a = 1 - time / lifeTime;
		text.color = c;
		if (time >= lifeTime)
			Destroy(gameObject);
	}
}
