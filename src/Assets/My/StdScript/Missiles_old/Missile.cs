/*
 * Moves a projectile in a straight line toward a target unit's position raised by one unit,
 * lifting it on a sine-shaped arc when the shot is long enough. When the flight time runs out it
 * plays the hit sound, damages the target on behalf of the attacker and spawns a five-second
 * explosion. SetData must run before the first Update, because it sets the velocity and the flight
 * time.
 */
using UnityEngine;

[System.Serializable]
public class Missile : MonoBehaviour
{
	public float speed = 100.0f;
	public GameObject explPrefab;
	public float H = 1.0f;
	public eSoundFX hitSound = eSoundFX.none;

	private Vector3 vspeed;
	private float time;

	private Vector3 pos;
	private float h;
	private float hMul;
	private float flyTime;

	private Unit attacker;
	private Unit target;
	private float damage;

	public virtual void Update()
	{
		Vector3 ph = transform.position;
		transform.position = transform.position + vspeed * Time.deltaTime;
		time += Time.deltaTime;

		if (hMul > 0.1f) {
			Vector3 p = transform.position;
			p.y -= h;
			transform.position = p;
			h = Mathf.Sin(Mathf.PI * time / flyTime) * hMul * H;
			p = transform.position;
			p.y += h;
			transform.position = p;
			transform.LookAt(transform.position * 2 - ph);
		}

		if (time >= flyTime) Bum();
	}

	public virtual void SetData(Unit a, Unit t, float d)
	{
		target = t;
		damage = d;
		attacker = a;

		Vector3 aim = t.transform.position;
		aim.y += 1;

		float l = Vector3.Magnitude(transform.position - aim);
		flyTime = l / speed;
		l -= 5;
		// Shots shorter than 5 units leave hMul at zero and fly flat. For example, a 105-unit shot
		// at speed 100 gives flyTime 1.05 s and hMul (105-5)*0.3 = 30, which peaks at 30 * H
		// halfway through the flight.
		if (l > 0) hMul = l * 0.3f;
		time = 0;
		h = 0;
		transform.LookAt(aim);
		vspeed = transform.forward * speed;
	}

	public virtual void Bum()
	{
		SoundManager.Play(hitSound, gameObject);

		target.Hit(damage, attacker);

		if (explPrefab) Destroy(Instantiate(explPrefab, transform.position, Quaternion.identity), 5);
		Destroy(gameObject);
	}
}
