/*
 * A fired ball: Launch turns Speed into a world velocity, registers one live object with the game
 * logic and starts the Fly coroutine. Each frame, MoveAndReflect lets the game logic bounce the
 * ball off side walls, which flips the x velocity. It then casts rays ahead; a hit on the ceiling
 * or a candy ends the flight. If nothing is hit, an overlap circle checks for ceiling, candy and
 * collectors. Collect and a successful Land each call DecObject once, balancing the IncObject from
 * Launch.
 */
using UnityEngine;
using System;

class Bullet : MonoBehaviour {

	const float BallSize = 0.3f;

	internal ColorKind Color; 
	internal ItemKind Type = ItemKind.Normal;
	/// <summary>
	/// Straight up in local space. Launch rotates it by the ball's rotation.
	/// </summary>
	Vector2 Speed = new Vector2(0, 30);
	bool landed = false;
	Vector2 velocity;

	public void Launch() {
		velocity = transform.rotation * Speed;

		//Set bullet layer
		gameObject.layer = LayerMask.NameToLayer("Bullet");
		The.gameLogic.IncObject();
		SoundUtils.PlaySound(SoundFxManager.instance.ballShoot, 1f);
		// Stops any iTween move started by SetInitialPosition so it cannot pull the ball while it
		// flies.
		iTween.Stop(gameObject);
		StartCoroutine(Fly());
	}


	System.Collections.IEnumerator Fly() {
		// Only Land sets landed. The other exits are the break below or the ball's destruction.
		while (!landed) {
			var landedOn = MoveAndReflect();
			if (landedOn != null) {
				// A refused landing ends the flight as a collected ball does.
				if (!Land(landedOn)) {
					Collect();
				}
				break;
			}
			
			//Check for collisions
			foreach(var c in CheckOverlap()) {
				
				if (c.gameObject.layer == LayerMask.NameToLayer("Ceil") || c.gameObject.layer == LayerMask.NameToLayer("Candy")) {
					// The break here only leaves the foreach. A refused landing leaves the loop
					// checking the other contacts.
					if (Land(c.gameObject)) {
						break;
					}
				} else if (c.gameObject.layer == LayerMask.NameToLayer("Collector")) {
					//Hit collector
					if (c.name == "BottomBorder") {
						Collect();
						break;
						
					}
					var collector = c.GetComponent<Collector>();
					if (collector != null) {
						The.gameLogic.AddScore(collector.GetScores(), gameObject, Color);
						Collect();
						break;
					}
				}
			}
			yield return null;
		}
	}

	Collider2D[] CheckOverlap() {
		// The forward direction is a unit vector, so the circle centre sits 0.5 × 0.85 = 0.425
		// units ahead and the radius is 0.15.
		var direction = transform.rotation * Vector3.up;
		//Offset the center a bit
		Vector2 center = transform.position + (direction / 2) * 0.85f;
		return Physics2D.OverlapCircleAll(center, BallSize/2);
	}


	void Collect() {
		The.gameLogic.DecObject();
		Destroy(gameObject);
	}

	bool Land(GameObject hit) {
		if (!The.gameLogic.LandCandy(transform.position, Color, Type, hit, velocity)) {
			return false;
		}
		landed = true;
		The.gameLogic.DecObject();
		SoundUtils.PlaySound(SoundFxManager.instance.ballConnect, 1f);
		Destroy(gameObject);
		return true;
	}
	
	GameObject MoveAndReflect() {

		Vector2 v = transform.position;
		Vector3 d = velocity * Time.deltaTime;
		// The game logic moves v and returns true on a bounce. Only x is negated, then the
		// rotation is reset to the new heading.
		if (The.gameLogic.MoveAndReflect(ref v, d)) {
			velocity.x = -velocity.x;
			transform.rotation = Quaternion.Euler(0, 0, GameLogic.GetAngle(velocity));
		}

		//Cast edges after reflecting
		GameObject objectHit;
		Vector2 pos;

		// The centre ray starts d.normalized/1.99 ≈ 0.50 ahead. The side rays start 0.15 to the
		// left and right, so the three rays span the ball's width.
		Vector3 pE = transform.position + d.normalized/1.99f;
		Vector3 pEl = pE + transform.rotation * Vector3.left * BallSize/2;
		Vector3 pEr = pE + transform.rotation * Vector3.right * BallSize/2;

		// The checks stop at the first hit. The ball moves only when all three rays miss, so it
		// stops short of whatever it struck.
		if (!RaycastCollision(pE, d, out objectHit, out pos)
			&& !RaycastCollision(pEl, d, out objectHit, out pos)
			&& !RaycastCollision(pEr, d, out objectHit, out pos)) {
			transform.position = v;
		}
		return objectHit;
	}


	bool RaycastCollision(Vector3 from, Vector3 direction, out GameObject objectHit, out Vector2 pos) {
		// The ray length equals this frame's step, so only obstacles reachable in this frame are
		// detected.
		var hit = Physics2D.Raycast(from, direction, direction.magnitude);
		if (hit.collider != null) {
			if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Ceil")
				|| hit.collider.gameObject.layer == LayerMask.NameToLayer("Candy")) {
				objectHit = hit.collider.gameObject;
				pos = hit.centroid;
				return true;
			}
		}
		objectHit = null;
		pos = transform.position;
		return false;
	}

	public void SetInitialPosition(int index) {
		var target = The.gameLogic.GetBulletPosition(index);
		// ChangeColorTime is used as the duration of the move to the queued slot.
		iTween.MoveTo(gameObject, target, The.gameLogic.ChangeColorTime);
	}

	public bool IsSpecial() { 
		return Type == ItemKind.Explosive;
	}
}
