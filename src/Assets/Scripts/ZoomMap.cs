using UnityEngine;

[System.Serializable]
public class ZoomMap : MonoBehaviour
{
	[System.NonSerialized]
	static ZoomMap instance;

	public virtual void Awake()
	{
		instance = this;
	}

	// brings a point of the map (its local position) to the centre
	public static void LookAt(Vector3 pos)
	{
		Transform t = instance.transform;
		t.localPosition = new Vector3(-pos.x * t.localScale.x, -pos.y * t.localScale.y, t.localPosition.z);
	}
}
