/*
 * Runs the round and its time scale. Start freezes time until StartGame resets score, multiplier
 * and a 60-second clock and clears leftover cans. Update counts the clock down and calls EndGame
 * once it is below zero. It also runs the two-step slow motion started by MakeSlow and opens or
 * closes the menu on Escape. Other classes read and write the static isPlaying, TimeGame and
 * TimeStartGame.
 */
using UnityEngine;

public class GameMaster : MonoBehaviour {

	/// <summary>
	/// Time scale during play; the countdown divides elapsed Time.time by it to get game seconds.
	/// </summary>
	public static float GameScaleTime = 1.1f;

	private const float SlowPhaseDelta1 = 0.55f;
	private const float SlowPhaseDelta2 = 0.1925f;

	public static bool isPlaying;

	public static float TimeGame;
	public static float TimeStartGame;

	public bool showAds = true;

	public TextMesh txtTime;
	public GUISkin pause_skin;

	private float SlowPhase1;
	private float SlowPhase2;
	public bool OnSlow = false;
	private int SlowPhaseStep;
	private float NormalFixedDeltaTime;

	// Use this for initialization
	void Start () {
		// A scale of 0 holds the scene still until StartGame sets the play scale.
		Time.timeScale = 0;
		NormalFixedDeltaTime = Time.fixedDeltaTime;
	}

	void OnGUI() {
		if(Time.timeScale > 0 && isPlaying) {
			int sizeBtn = Screen.width / 8;
			if(GUI.Button(new Rect(0,0,sizeBtn, sizeBtn), string.Empty, pause_skin.button)) {
				GameObject.Find("ButtonPlay").GetComponent<ButtonPlayClick>().ShowMenu();
			}
		}
	}

	public void StartGame() {
		GameMaster.isPlaying = true;
		ScoreManager.Score = 0;
		ScoreManager.Multi = 1;
		GameMaster.TimeGame = 60.0f;
		GameMaster.TimeStartGame = Time.time;
		Time.timeScale = GameMaster.GameScaleTime;
		
		GameObject[] cans = GameObject.FindGameObjectsWithTag("Can");
		foreach(GameObject can in cans) {
			Destroy(can);
		}
	}


	private void EndGame() {
		GameMaster.isPlaying = false;
		GameObject.Find("ButtonPlay").GetComponent<ButtonPlayClick>().ShowMenu();
		
		GameObject[] MenuElements = GameObject.FindGameObjectsWithTag("MenuElement");
		foreach(GameObject element in MenuElements) {
			if(element.name == "txtLabel1" || element.name == "ButtonResume") {
				if(element.collider != null)
					element.collider.enabled = false;
				if(element.renderer != null)
					element.renderer.enabled = false;
			}
		}
		
		GameObject[] cans = GameObject.FindGameObjectsWithTag("Can");
		foreach(GameObject can in cans) {
			Destroy(can);
		}
		
		
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject player in players) {
			Destroy (player);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(isPlaying) {
			// Time.time runs at the time scale, so 33 seconds of it since the start at scale 1.1
			// leaves 60 - 33 / 1.1 = 30.
			float remainTime = GameMaster.TimeGame - (Time.time - TimeStartGame) / GameMaster.GameScaleTime;
			txtTime.text = remainTime.ToString("00");
			if(remainTime < 0) {
				EndGame();
			}
		} else {
			txtTime.text = "00";
		}

		if(OnSlow) {
			// Step 1 lasts 0.55 seconds of Time.time at the normal scale before the slowdown
			// starts.
			if(SlowPhaseStep == 1 && (Time.time > (SlowPhase1 + SlowPhaseDelta1))) {
				SlowPhaseStep = 2;
				// At 0.07 the physics step is cut fourteenfold, so motion stays smooth with more
				// steps per scaled second.
				Time.timeScale = 0.07f;
				// Set from the normal step, so a slow can hit in this step doesn't divide it twice.
				Time.fixedDeltaTime = NormalFixedDeltaTime / 14;
				SlowPhase2 = Time.time;
			} else if(SlowPhaseStep == 2 && (Time.time > (SlowPhase2 + SlowPhaseDelta2))) {
				OnSlow = false;
				Time.timeScale = GameMaster.GameScaleTime;
				Time.fixedDeltaTime = Time.fixedDeltaTime * 14;
			}
		}
		
		if(isPlaying && Input.GetKeyDown(KeyCode.Escape)) {
			// A zero time scale means the menu is up, so Escape closes it; otherwise Escape opens
			// it.
			if(Time.timeScale > 0) {
				GameObject.Find("ButtonPlay").GetComponent<ButtonPlayClick>().ShowMenu();		
			} else {
				GameObject.Find("ButtonPlay").GetComponent<ButtonPlayClick>().HideMenu();		
			}
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		// As with Escape and the pause button, only a running game shows the menu, so a menu that is
		// up already keeps the time scale it saved.
		if(pauseStatus && Time.timeScale > 0) {
			GameObject.Find("ButtonPlay").GetComponent<ButtonPlayClick>().ShowMenu();		
		}
	}
	
	/// <summary>
	/// Calling again while slowed restarts at step 1 from the current time.
	/// </summary>
	public void MakeSlow() {
		OnSlow = true;
		SlowPhase1 = Time.time;
		SlowPhaseStep = 1;
	}
}
