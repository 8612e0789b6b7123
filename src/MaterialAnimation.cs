/*
 * Every frame, including in the editor, sets the y component of the named material vector to real
 * time since startup times speed, keeping x, z and w.
 */
using UnityEngine;
using Strategy;

[ExecuteInEditMode]
public class MaterialAnimation : MonoBehaviour
{
	public Material material;
	public string properyName = "_WaveAndDistance";
	public float speed = 10.0f;

	// Update is called once per frame
	void Update ()
	{
		Vector4 vect = material.GetVector (properyName);
		vect = new Vector4 (vect.x, Time.realtimeSinceStartup * speed, vect.z, vect.w);
		material.SetVector (properyName, vect);
	}
}
