/*
 * Explodes on its first Update, where it was spawned. It damages any unit in that map cell with no
 * attacker credited, then spawns timed explosion and effect objects.
 */
using UnityEngine;

[System.Serializable]
public class MissileDirect : MonoBehaviour
{
	public GameObject explPrefab;
	public GameObject sfxPrefab;

	public float damage;

	public virtual void Update()
	{
		Bum();
	}

	public virtual void SetData(float d)
	{
		damage = d;
	}

	public virtual void Bum()
	{
		Unit u = UnitManager.GetUnitAt(Map.World2Cube(transform.position));
		if (u) u.Hit(damage, null);

		if (explPrefab) Destroy(Instantiate(explPrefab, transform.position, Quaternion.identity), 5);
		if (sfxPrefab) Destroy(Instantiate(sfxPrefab, transform.position, Quaternion.identity), 4.0f);
		Destroy(gameObject);
	}
}
