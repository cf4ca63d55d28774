/*
 * Holds the score, best score and hit multiplier as statics that the can and shooter classes
 * change directly. Multi can climb to 12, but scoring and the on-screen label both cap it at 8.
 * The best score is read from PlayerPrefs at start and written back only when it beats the stored
 * value.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour {

	public static int Score;
	public static int BestScore;
	public static int Multi = 1;
	private const int MaxMulti = 12;
	public TextMesh txtScore;
	public TextMesh txtMulti;
	public TextMesh txtBest;

	// Use this for initialization
	void Start () {
		BestScore = PlayerPrefs.GetInt("BestScore", 0);
	}
	
	void OnApplicationQuit() {
		if(BestScore > PlayerPrefs.GetInt("BestScore", 0)) {
			PlayerPrefs.SetInt("BestScore", BestScore);
			PlayerPrefs.Save();
		}
	}

	// A phone may kill a paused app without OnApplicationQuit, so the best is saved here too.
	void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus) {
			OnApplicationQuit();
		}
	}
	
	void FixedUpdate () {
		txtScore.text = Score.ToString();
		int multiTxt = Multi;
		// The label shows the same cap of 8 that AddScore applies.
		if(multiTxt > 8) multiTxt = 8;
		if(Multi > 1) {
			txtMulti.text = "X" + multiTxt;
		} else {
			txtMulti.text = string.Empty;
		}
		txtBest.text = "Best: " + BestScore;
	}

	public static void AddScore(int v) {
		int m = Multi;
		if(m > 8) m = 8;
		// For v = 5 and Multi 10, m is capped to 8, so this adds 40.
		Score += v * m;
		if(Score > BestScore) {
			BestScore = Score;
		}
	}

	public static void AddMulti() {
		// Multi stops at 12, which changes the can period in ShootCan even above the scoring cap.
		if(Multi < MaxMulti) {
			Multi++;
		}
	}
	
	public static void ResetMulti() {
		Multi = 1;
	}
}
