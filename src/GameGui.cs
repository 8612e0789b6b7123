/*
 * Game-screen HUD with a static instance set from Awake to OnDestroy. SetWinCondition shows only
 * the goal panel and the limit panel that fit the level, then Sync refreshes them based on the
 * stored win condition. On empty-cell levels, SyncStarCount flies a star to the counter when fewer
 * cells are left.
 */
using UnityEngine;
using System;
using Strategy;
using Miniscule.Match3;

public class GameGui: MonoBehaviour{

	//Разработчики, не переносить в LevelGui
	internal static GameGui instance;
	
	public UILabel score;
	public UILabel currentLevelIndex;
	
	WinCondition winCondition;

	public ScorePanel MyScorePanel;
	public ScoresPanel scoresPanel;
	public TimePanel timePanel;
	public MovesPanel movesPanel;
	public TimeMovesPanel timeMovesPanel;
	
	public GameObject topLevelUi;
	public GameObject pinballUi;
	public GameObject starPanel;

	public UILabel starCountLeft;
	public UIWidget starIcon;
	
	internal float boardScale = 1f;
	
	/// <summary>
	/// Starts at -1, so the first SyncStarCount for a count of 0 or more sees a change and sets the
	/// number without a star flight.
	/// </summary>
	int lastEmptyCount = -1;

	void OnDestroy(){
		instance = null;
	}
	void Awake(){
		instance = this;
	}
	
	void Start(){
		ScreenManager screenManager = GetComponent<ScreenManager>();

		screenManager.onScreenSizeChanged = ResizeScreen;
		ResizeScreen();
		
		// Time-limited levels offer the add-time booster and hide add-moves; all other levels do
		// the reverse.
		if (The.level.IsTimeLimit)
		{
			BoosterButton.HideBoosterButton(SpellKind.AddMoves);
			BoosterButton.ShowBoosterButton(SpellKind.AddTime);
		}
		else
		{
			BoosterButton.ShowBoosterButton(SpellKind.AddMoves);
			BoosterButton.HideBoosterButton(SpellKind.AddTime);
		}

		if (currentLevelIndex != null){
			currentLevelIndex.text = The.level.Index.ToString();
		}
	}

	public void ResizeScreen(){
		GuiBase.UpdateResizeKoef();
	}
	
	public void SetWinCondition( WinCondition newWinCondition){
		winCondition = newWinCondition;
		
		// Скрываем всё лишнее
		NGUITools.SetActive(scoresPanel.gameObject, false);
		NGUITools.SetActive(starPanel.gameObject, false);
		
		switch (winCondition) {
		case WinCondition.None:
			Debug.LogWarning( "No winCondition!");
			break;
		case WinCondition.Scores:
			NGUITools.SetActive(scoresPanel.gameObject, true);
			break;
		case WinCondition.EmptyCells:
			NGUITools.SetActive(starPanel.gameObject, true);
			break;
		}
		// All three limit panels are hidden first so that at most one stays active; a level with
		// both limits uses the combined panel.
		NGUITools.SetActive(timeMovesPanel.gameObject, false);
		NGUITools.SetActive(movesPanel.gameObject, false);
		NGUITools.SetActive(timePanel.gameObject, false);
		if (The.level.IsMoveLimit && The.level.IsTimeLimit) {
			NGUITools.SetActive(timeMovesPanel.gameObject, true);
		} else if (The.level.IsMoveLimit) {
			NGUITools.SetActive(movesPanel.gameObject, true);
		} else if (The.level.IsTimeLimit) {
			NGUITools.SetActive(timePanel.gameObject, true);
		} else {
			Debug.LogWarning( "No limits!");
		}

		Sync();
	}
	
	/// <summary>
	/// Refreshes the goal panel for the stored win condition, the single active limit panel, and
	/// the score panel in every case.
	/// </summary>
	public void Sync(){
		switch (winCondition) {
			case WinCondition.Scores:
				scoresPanel.Sync();
				break;
			case WinCondition.EmptyCells:
				SyncStarCount();
				break;
		}
		if (The.level.IsMoveLimit && The.level.IsTimeLimit) {
			timeMovesPanel.Sync();
		} else if (The.level.IsMoveLimit) {
			movesPanel.Sync();
		} else if (The.level.IsTimeLimit) {
			timePanel.Sync();
		}
		MyScorePanel.Sync();
	}
	
	public void StartPinball(){
		
		if(topLevelUi != null){
			NGUITools.SetActive(topLevelUi, false);
		}
		
		if(starPanel != null){
			NGUITools.SetActive(starPanel, false);
		}
		
		if (pinballUi != null) {
			NGUITools.SetActive (pinballUi, true);
		}
	}

	public void OnLoginFailed( string message ){
	}
	
	public void OnConnectionFailed( string errorMessage ){
	}
	
	public void OnAuthorizationSuccessSaveReady(){		
	}
	
	public void OnRubiesChanged(){			
	}
	
	public void OnLoadFromBackup(){			
	}
	
	public void OnFriendsReceived(){
	}

	public void OnPaymentSystemInit(){
	}

	public void SetStarCount(int leftEmpty) {
		if (leftEmpty < 0) {
			leftEmpty = 0;
		}
		starCountLeft.text = leftEmpty.ToString();
		UIUtils.AnimateGhost(starIcon.gameObject, 2, 0.5f);
	}

	public void ShowObjectives(){
		MissionPopup.ShowPopup( The.level, null );
	}

	public void AnimateStar(Vector2 globalPosition, System.Action callback) {
		// The clone of starIcon flies from the cell to the icon in 0.5 s. The callback runs when
		// it lands, then the clone goes.
		var starAnimation = NGUITools.AddChild(starIcon.transform.parent.gameObject, starIcon.gameObject);
		// The returned position gives the clone's start x and y, while z is copied from the icon
		// so the clone flies in the icon's plane.
		var oldPosition = GuiBase.SetPosition(globalPosition);
		starAnimation.transform.position = new Vector3(oldPosition.x, oldPosition.y, starIcon.transform.position.z);
		TweenPosition tween = TweenPosition.Begin(starAnimation, 0.5f, starIcon.transform.position, true);
		tween.method = UITweener.Method.EaseIn;
		EventDelegate.Set(tween.onFinished, () => {
			callback();
			Destroy(starAnimation);
		}, true);
	}

	/// <summary>
	/// Example: the last count was 5 and is now 4, so a star flies from cell and the label shows 4
	/// when it lands. If the count rises to 6, the label updates at once. With a null cell, the
	/// label updates with no flight.
	/// </summary>
	public void SyncStarCount(Cell cell = null) {
		if (The.level.WinCondition == WinCondition.EmptyCells) {
			var leftEmpty = The.gameLogic.GetLeftEmptyCells();
			if (leftEmpty != lastEmptyCount) {
				if (leftEmpty < lastEmptyCount) {
					AnimateStars(new []{cell}, () => {
						SetStarCount(leftEmpty);
					});
				} else {
					SetStarCount(leftEmpty);
				}
				// Stored before the star lands, so a call during the flight compares against the
				// new count.
				lastEmptyCount = leftEmpty;
			}
		}
	}

	/// <summary>
	/// Starts one flight per non-null cell and runs the action at once for each null cell, so every
	/// entry runs the action exactly once.
	/// </summary>
	void AnimateStars(Cell[] lastFirstRow, System.Action action) {
		foreach (var cell in lastFirstRow) {
			if (cell != null) {
				AnimateStar(cell.globalPosition, action);
			} else {
				action();
			}
		}
	}
}
