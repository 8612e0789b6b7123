using UnityEngine;

/// <summary>
/// Time left and moves left, for levels with both limits; it follows the clock every frame while
/// shown.
/// </summary>
public class TimeMovesPanel : MonoBehaviour
{
	public UILabel time;
	public UILabel moves;

	void Update()
	{
		Sync();
	}

	public void Sync()
	{
		if (The.gameLogic == null)
		{
			return;
		}
		time.text = TimePanel.FormatTime(The.gameLogic.TimeLeft);
		moves.text = The.gameLogic.MovesLeft.ToString();
	}
}
