/*
 * Plain holders: a collected ball's color and position, and an aim marker whose shown state
 * follows `enabled`.
 */
using UnityEngine;

public class CollectedBall 
{
    public ColorKind Color;
    public Vector2 position;
}

public class AimPoint
{
    public GameObject aim;
    public SpriteRenderer renderer;
    public bool enabled=false;

    public void CheckEnabled()
    {
        // Calls SetActive only when the object's state differs from the flag.
        if (aim.activeSelf != enabled) aim.SetActive(enabled);
        
    }
}
