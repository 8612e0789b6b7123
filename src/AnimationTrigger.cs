/*
 * Sets the animator's "Hit" trigger whenever this object collides with, or enters, a 2D collider
 * or trigger.
 */
using UnityEngine;

public class AnimationTrigger : MonoBehaviour {
    private Animator animator;
	// Use this for initialization
    private void Start()
    {
        animator = GetComponent<Animator>();
        // Falls back to the parent's Animator when this object has none; if neither has one, both
        // handlers do nothing.
        if (animator == null && transform.parent != null)
        {
           animator = transform.parent.GetComponent<Animator>(); 
        }
	}

    public void OnCollisionEnter2D(Collision2D coll)
    {
        if (animator != null)
        {
            animator.SetTrigger("Hit");   
        }
        
    }

    public void OnTriggerEnter2D(Collider2D coll)
    {
        if (animator != null)
        {
            animator.SetTrigger("Hit");
        }
    }
}
