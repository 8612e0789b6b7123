/*
 * A map cell sprite that holds a cell config and places itself on a grid of 26-pixel steps, y
 * growing downward, at scale 0.33.
 */
using UnityEngine;

public class CellConfigSprite: MonoBehaviour{
	
	public const int CellSize = 26; // in pixels
	public const float CellScale = 0.33f;
	
	internal CellConfig cellConfig;
	
	public UISprite block;
	public UISprite collector;
	public UISprite item;
	public UISprite cage;
	
	public void SetConfig( CellConfig newcellConfig ){
		cellConfig = newcellConfig;
	}

	public void SetPosition(int x, int y){
		// Cell (2,3) lands at (52, -78).
		transform.localPosition = new Vector2( CellSize*x, -CellSize*y);
		transform.localScale = Vector3.one*CellScale;
	}
}
