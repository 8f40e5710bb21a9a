/*
 * A soldier's behaviour runs through state. MoveTo sets move and Update walks the soldier to its
 * destination. Attack passes through beforeAttack, attack and afterAttack. Die sets dead, after
 * which MoveTo, TurnToDirection and Attack do nothing. When Animated() is false, moves, turns and
 * the fall jump to their end and attack waits are skipped, so the same calls finish at once. A
 * strike either spawns the missile prefab and gives its Missile the attacker, target and damage,
 * or calls target.Hit directly.
 */
using UnityEngine;
using System.Collections;

// One soldier of a unit: runs to its place, turns, strikes or shoots, falls.
[System.Serializable]
public class AnimatedCharacter : MonoBehaviour {
	public float runSpeed = 10;
	public float turnTime = 0.2f;
	public float attackTime = 0.4f;
	public GameObject missile;
	public Vector3 missileOffset = new Vector3(0, 1, 0);
	public eSoundFX attackSound = eSoundFX.none;
	public eSoundFX moveSound = eSoundFX.none;
	public BodyState state = BodyState.idle;
	Vector3 destination;
	bool muted;
	bool visible = true;

	bool Animated() {
		return MUI_data.Get(eCheck.chComplexSelect) && visible && gameObject.activeInHierarchy;
	}

	public virtual void Update() {
		if (state != BodyState.move)
			return;
		Vector3 d = destination - transform.position;
		float step = runSpeed * Time.deltaTime;
		// Snapping once the gap is within one frame's step prevents overshoot: runSpeed 10 over a
		// 0.02 s frame gives a step of 0.2.
		if (d.magnitude <= step) {
			transform.position = destination;
			state = BodyState.idle;
			return;
		}
		transform.position += d.normalized * step;
		// Facing uses the flattened direction, so the soldier stays upright when the destination
		// is higher or lower.
		d.y = 0;
		if (d != Vector3.zero)
			transform.rotation = Quaternion.LookRotation(d);
	}

	public virtual void MoveTo(Vector3 p) {
		if (state == BodyState.dead)
			return;
		destination = p;
		// Without animation the soldier jumps to the destination and stays idle, so nothing is
		// left waiting on a move state.
		if (!Animated()) {
			transform.position = p;
			state = BodyState.idle;
			return;
		}
		state = BodyState.move;
		if (!muted)
			SoundManager.Play(moveSound, gameObject);
	}

	public virtual IEnumerator TurnToDirection(Vector3 dir) {
		dir.y = 0;
		if (dir == Vector3.zero || state == BodyState.dead)
			yield break;
		// Waits while the state is move, which lasts until Update reaches the destination.
		while (state == BodyState.move)
			yield return null;
		Quaternion from = transform.rotation;
		Quaternion to = Quaternion.LookRotation(dir);
		if (Animated())
			for (float t = 0; t < turnTime; t += Time.deltaTime) {
				transform.rotation = Quaternion.Slerp(from, to, t / turnTime);
				yield return null;
			}
		// Setting the end rotation covers the slerp stopping short of t = 1 and the unanimated
		// case.
		transform.rotation = to;
	}

	public virtual void MuteSteps() {
		muted = true;
	}

	public virtual void SetVisible(bool b) {
		visible = b;
		foreach (Renderer r in GetComponentsInChildren(typeof(Renderer)))
			r.enabled = b;
	}

	public virtual void PlayOneMoveSound(float duration) {
		if (muted || moveSound == eSoundFX.none)
			return;
		SoundManager.Play(moveSound, gameObject);
		Invoke("StopSound", duration);
	}

	public virtual void StopSound() {
		if (audio)
			audio.Stop();
	}

	public virtual IEnumerator Attack(Unit attacker, Unit target, float damage) {
		if (state == BodyState.dead || !target)
			yield break;
		Vector3 d = target.transform.position - transform.position;
		d.y = 0;
		if (d != Vector3.zero)
			transform.rotation = Quaternion.LookRotation(d);
		state = BodyState.beforeAttack;
		if (Animated())
			yield return new WaitForSeconds(attackTime);
		state = BodyState.attack;
		SoundManager.Play(attackSound, gameObject);
		if (missile) {
			GameObject go = (GameObject)Instantiate(missile, transform.position + missileOffset, transform.rotation);
			((Missile)go.GetComponent(typeof(Missile))).SetData(attacker, target, damage);
		} else
			target.Hit(damage, attacker);
		state = BodyState.afterAttack;
		if (Animated())
			yield return new WaitForSeconds(attackTime);
		// Goes back to idle only if nothing, such as Die, changed the state during the wait.
		if (state == BodyState.afterAttack)
			state = BodyState.idle;
	}

	public virtual IEnumerator Die() {
		if (state == BodyState.dead)
			yield break;
		state = BodyState.dead;
		Vector3 e = transform.eulerAngles;
		if (Animated())
			for (float t = 0; t < 0.5f; t += Time.deltaTime) {
				// Tips backwards over half a second: at t = 0.25 the x angle is -45, and it ends
				// at -90.
				transform.eulerAngles = new Vector3(-180 * t, e.y, e.z);
				yield return null;
			}
		transform.eulerAngles = new Vector3(-90, e.y, e.z);
	}

	public virtual float GetAttackTime() {
		return attackTime;
	}

	public virtual float GetMissileTime(float dist) {
		if (!missile)
			return 0;
		Missile m = (Missile)missile.GetComponent(typeof(Missile));
		// Flight time is distance over speed: 10 units at a missile speed of 20 is 0.5 s. Melee
		// gives 0.
		return dist / m.speed;
	}
}
