/*
 * A colored bomb whose counter drops by one after each move while at least one neighbouring cell
 * has no candy, and which loses the level at zero. When no neighbour is empty it is blocked: its
 * label hides and the counter pauses.
 */
using UnityEngine;
using Miniscule.Match3;

public class BombWithTimer: ColorCandy {
	int leftTime;
	bool blocked;

	TextLabel text;

	public void ManualStart(Cell cell, ColorKind color, int initialTimer) {
		leftTime = initialTimer;
		Color = color;
		text = GetComponentInChildren<TextLabel>();
		ManualStart(cell); // not #base
	}
	
	public override ItemKind GetKind() {
		return ItemKind.Bomb;
	}

	void CheckBlocked() {
		int free = 0;
		The.gameLogic.ForEachNeighbour(Cell, (cell) => {
			if (cell.candy == null) {
				free++;
			}
		});
		// With no neighbours at all, free stays 0, so the bomb also counts as blocked.
		blocked = free == 0;
		UpdateUI();
	}

	void UpdateUI() {
		NGUITools.SetActive(text.gameObject, !blocked);
		text.SetText(leftTime);
	}

	public override void AfterMove() {
		CheckBlocked();
		if (!blocked) {
			--leftTime;
			UpdateUI();
			CheckBomb();
		}
	}

	void CheckBomb() {
		if(leftTime <= 0) {
			The.gameLogic.SetLose(LostCondition.Bomb);
		}
	}

	protected override bool HasColor() {
		return true;
	}

	public override void AfterStart() {
		CheckBlocked();
		if (!blocked) {
			CheckBomb();
		}
	}
}
