using UnityEngine;

/// <summary>
/// The match's score in a label, as a plain number.
/// </summary>
public class ScorePanel : MonoBehaviour
{
	public UILabel score;

	public void Sync()
	{
		if (The.gameLogic == null)
		{
			return;
		}
		if (score == null)
		{
			score = GetComponentInChildren<UILabel>();
		}
		score.text = The.gameLogic.score.ToString();
	}
}
