/*
 * Forces the target's world rotation back to identity every frame.
 */
using UnityEngine;

public class DontRotate : MonoBehaviour
{
    public Transform target;

    void Update()
    {
        target.transform.rotation = Quaternion.identity;
    }
}
