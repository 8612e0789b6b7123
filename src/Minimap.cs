using UnityEngine;
using System.Linq;

public class Minimap: MonoBehaviour{
	public CellConfigSprite spritePrefab;
	
	/// <summary>
	/// Where to draw the map. If null - draw directly on this object.
	/// </summary>
	public GameObject mapPanel;
	
	LevelConfig levelConfig;
	bool mapDrawn;
	
	/// <summary>
	/// Keys are "x_y", for example "3_7".
	/// </summary>
	DictionaryFixed<string, CellConfigSprite> cells = new DictionaryFixed<string, CellConfigSprite>();
	
	internal void SetLevelConfig( LevelConfig newlevelConfig ){
		levelConfig = newlevelConfig;
		DrawMap();
	}

	void DrawMap(){
		// mapDrawn makes this run only once; later SetLevelConfig calls only store the config.
		if(!mapDrawn){
			ClearCells();
			
			mapDrawn = true;
		}		
	}

	GameObject GetMapPanel(){
		if( mapPanel != null ){
			return mapPanel;
		}
		else{
			return gameObject;
		}
	}
	
	/// <summary>
	/// An unknown id gets a null entry added, so this returns null and the key exists from then on.
	/// </summary>
	CellConfigSprite GetCell(int x, int y){
		string id = x+"_"+y;
		if (!cells.ContainsKey( id )) {
			cells.Add(id, null);
		}
		return cells[id];
	}
	
	void AddCell(int x, int y, CellConfigSprite cell){
		string id = x+"_"+y;
		if (!cells.ContainsKey( id )) {
			cells.Add(id, null);
		}
		cells[id] = cell;
	}

	void ClearCells(){
		// Delete gos
		foreach (var pair in cells){
			var cell = pair.Value;
			if( cell != null ){
				NGUITools.DestroyImmediate( cell.gameObject );
			}
		}
		// Tracked cells are destroyed first; the loop below also removes any other children of the
		// map panel.
		cells.Clear();

		// Delete dummies, from a copy of the children: each one goes at once
		foreach (Transform child in GetMapPanel().transform.Cast<Transform>().ToArray()) {
			NGUITools.DestroyImmediate (child.gameObject);
		}
	}
}
