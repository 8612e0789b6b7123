// Stand-in for Unity's standard water scripts: nothing is rendered, each only keeps the last tile
// and camera it was told about.
using UnityEngine;

public class PlanarReflection : MonoBehaviour
{
	public Transform lastTile;
	public Camera lastCamera;

	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
		lastTile = tr;
		lastCamera = currentCam;
	}
}

public class WaterBase : MonoBehaviour
{
	public Transform lastTile;
	public Camera lastCamera;

	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
		lastTile = tr;
		lastCamera = currentCam;
	}
}
