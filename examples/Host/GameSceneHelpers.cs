// The Game scene's scene helpers: the camera, the side bumpers' animators (AnimationTrigger plays
// "Hit" when a ball passes), the shine on each shot ball that DontRotate keeps upright while the
// ball turns to its aim, and the water under the pinball (WaterTile, MaterialAnimation and the
// water stand-ins).
using UnityEngine;

public static partial class SceneBuilder
{
	static void GameHelpers(GameObject game, GamePrefabs prefabs)
	{
		// It sees the board from the ceiling (y = 9.5) down to the bottom border (y = -10.5).
		Make("Camera", null, 0, -0.5f).AddComponent<Camera>().orthographicSize = 10;
		foreach (Scores scores in game.GetComponentsInChildren<Scores>())
		{
			if (scores.type != PinballScoresType.SideBump) continue;
			scores.gameObject.AddComponent<Animator>();
			scores.gameObject.AddComponent<AnimationTrigger>();
		}
		foreach (GameObject bullet in prefabs.Bullet)
		{
			bullet.AddComponent<DontRotate>().target = SpriteObject("Shine", bullet, "shine").transform;
		}
		GameObject water = Make("Water", game, 0, -27);
		water.AddComponent<PlanarReflection>();
		water.AddComponent<WaterBase>();
		GameObject tile = Make("WaterTile", water);
		Material material = new Material(Shader.Find("FX/Water"));
		tile.AddComponent<MeshRenderer>().sharedMaterial = material;
		tile.AddComponent<WaterTile>();
		tile.AddComponent<MaterialAnimation>().material = material;
	}
}
