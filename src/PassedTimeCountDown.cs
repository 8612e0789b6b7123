/*
 * Shows the time left on this object's TextMesh, recomputed each frame as the game's time limit
 * minus the time passed.
 */
using UnityEngine;
using System;
using Strategy;

/// <summary>
/// Скрипт привязывается к текствому полю, и отображает таймер с обратным отсчетом.
/// </summary>
public class PassedTimeCountDown : MonoBehaviour{
	private TextMesh myLabel;
	public float myTimer = 20;//Значение таймера
	
	private bool timerEnabled = true;
	void Start(){
		if(transform.GetComponent<TextMesh>() != null){
			myLabel = transform.GetComponent<TextMesh>();
		}
		else{
			Debug.LogWarning("CountDown trebujet UILabel dlja raboti");
		}
	}
	
	void Update(){
		if (timerEnabled){
			// TimeLimit is cut to an int before the subtraction, so only the passed time keeps its
			// fraction.
			myTimer = (int) The.gameLogic.TimeLimit - (float) The.gameLogic.passedTime;
			int hours = 0;
			int minutes = 0;
			int seconds = 0;
			// With 3725.4 s left this gives 1 h, 2 min, 5 s, shown as 1:02:05, and 125 s shows
			// 2:05. At zero or below, the label shows 0:00 once and then stops updating.
			if(myTimer > 0){
				hours = Mathf.FloorToInt( myTimer / 3600.0f);
				minutes = Mathf.FloorToInt( myTimer / 60.0f - hours*60 );
				seconds = Mathf.FloorToInt( myTimer - minutes*60 - hours*3600);	
			}
			else {
				timerEnabled = false;
			}
			
			if(hours>0){
				myLabel.text = String.Format("{0:0}:{1:00}:{2:00}", hours, minutes, seconds );
			}
			else{
				myLabel.text = String.Format("{0:0}:{1:00}", minutes, seconds );
			}
		}
	}
	
}
