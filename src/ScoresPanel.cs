using UnityEngine;
using Strategy;
using Miniscule.Match3;

public class ScoresPanel: MonoBehaviour {
	
	public UILabel score;	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Shows score against the target, as "1200/5000".
	/// </summary>
	public void Sync() {
		score.text = The.gameLogic.score + "/" + The.level.TargetScore;
	}
}
