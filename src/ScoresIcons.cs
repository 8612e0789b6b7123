/*
 * Spawns a column of slot icons, then on each fixed step marks icons as full, starting from the
 * first, one for every cell no longer left empty. The rest are set back to empty.
 */
using UnityEngine;
using Strategy;
using System.Collections.Generic;

public class ScoresIcons : MonoBehaviour
{
	
	public GameObject iconPrefab;
	public int iconCount;
	
	private List<GameObject> icons = new List<GameObject>();
	
	public float startOffset = 0.1f;
	public float margin = 0.08f;

	// Use this for initialization
	void Start ()
	{
		// The negated offset places icons above this object: with the defaults at y+0.1, y+0.18,
		// y+0.26.
		float offset = startOffset * -1;
		
		for( int i = 0; i < iconCount; i++ ){
			var icon = Instantiate(iconPrefab, new Vector3 (transform.position.x, transform.position.y - offset, transform.position.z), transform.rotation) as GameObject;
			icon.transform.parent = transform;
			icons.Add(icon);
			
			offset -= margin;
		}
	}
	
	void FixedUpdate ()
	{
		int leftEmpty = The.gameLogic.GetLeftEmptyCells();
		
		for( int i = 0; i < icons.Count; i++ ){
			
			// With 5 icons and 2 cells left, icons 0–2 are full and 3–4 are empty. Only an icon
			// that changes to full emits the 30-particle burst, so full icons do not burst again.
			if( i < icons.Count-leftEmpty ){
				if (icons[i].GetComponent<UISprite>().spriteName == "empty-slot"){
					icons[i].GetComponent<UISprite>().spriteName = "full-slot";
					var particle = icons[i].transform.Find("particleBurst").gameObject;
					particle.particleSystem.Emit(30);
				}
			}
			else if(icons[i].GetComponent<UISprite>().spriteName == "full-slot"){
				icons[i].GetComponent<UISprite>().spriteName = "empty-slot";
			}
			
		}
	}
}
