/*
 * Moves a projectile in a straight line at constant speed toward a world position given to
 * SetData. After the computed travel time it plays the hit sound and damages any unit in the map
 * cell it reached, with no attacker credited.
 */
using UnityEngine;

[System.Serializable]
public class MissileVertical : MonoBehaviour
{
	public float speed = 100.0f;
	public GameObject explPrefab;
	public eSoundFX hitSound = eSoundFX.none;

	private Vector3 vspeed;
	private float time;

	private float flyTime;
	private float damage;

	public virtual void Update()
	{
		transform.position = transform.position + vspeed * Time.deltaTime;
		time += Time.deltaTime;

		if (time >= flyTime) Bum();
	}

	public virtual void SetData(Vector3 tPos, float d)
	{
		damage = d;

		float l = Vector3.Magnitude(transform.position - tPos);
		// Flight time is distance over speed: 50 units at speed 100 gives 0.5 s.
		flyTime = l / speed;
		time = 0;
		transform.LookAt(tPos);
		vspeed = transform.forward * speed;
	}

	public virtual void Bum()
	{
		SoundManager.Play(hitSound, gameObject);

		Unit u = UnitManager.GetUnitAt(Map.World2Cube(transform.position));
		if (u) u.Hit(damage, null);

		if (explPrefab) Destroy(Instantiate(explPrefab, transform.position, Quaternion.identity), 5);
		Destroy(gameObject);
	}
}
