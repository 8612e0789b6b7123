using UnityEngine;

/// <summary>
/// The moves left in the match, in a label.
/// </summary>
public class MovesPanel : MonoBehaviour
{
	public UILabel moves;

	public void Sync()
	{
		if (The.gameLogic == null)
		{
			return;
		}
		if (moves == null)
		{
			moves = GetComponentInChildren<UILabel>();
		}
		moves.text = The.gameLogic.MovesLeft.ToString();
	}
}
