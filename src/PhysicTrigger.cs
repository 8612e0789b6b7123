/*
 * On each 2D collision, the rigidbody gets a one-off push of impulseDirection.
 */
using UnityEngine;
using Strategy;

public class PhysicTrigger : MonoBehaviour
{

	public Vector2 impulseDirection;

	public void OnCollisionEnter2D (Collision2D coll)
	{
		rigidbody2D.AddForce (impulseDirection, ForceMode2D.Impulse);
	}
}
