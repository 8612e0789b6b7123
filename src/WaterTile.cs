/*
 * Forwards each render of this water tile, with the camera drawing it, to the reflection and water
 * components found on its parent or, with no parent, on itself; it also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WaterTile : MonoBehaviour {
	
	public PlanarReflection reflection;
	public WaterBase waterBase;

	public void Start() {
		AcquireComponents();        
	}
	
	void AcquireComponents() {
		// Only empty references are filled, so ones set in the Inspector are kept.
		if (!reflection) {	
			if (transform.parent) {
				reflection = transform.parent.GetComponent<PlanarReflection>();
			}
			else {
				reflection = transform.GetComponent<PlanarReflection>();
			}
		}

		if (!waterBase) {
			if (transform.parent) {
				waterBase = transform.parent.GetComponent<WaterBase>();
			}
			else {
				waterBase = transform.GetComponent<WaterBase>();
			}
		}
	}

	//This hook is called when the Tile gets rendered
	public void OnWillRenderObject() {
		if (reflection) {
			reflection.WaterTileBeingRendered(transform, Camera.current);
		}

		if (waterBase) {
			waterBase.WaterTileBeingRendered(transform, Camera.current);
		}
	}
}
