// One short test a job of JOBS.md, played on the scene the example builds with the example's own
// commands, then the rules the jobs rest on. The stand-in and the scripts keep static state, so the
// tests don't run in parallel and each starts from a new run.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {

	/// <summary>
	/// xUnit builds a new instance per test, so each test gets its own file. The constructor points
	/// PlayerPrefs at it before Fresh, because Engine.Load makes PlayerPrefs read the file again.
	/// </summary>
	readonly string prefs = Path.GetTempFileName();

	public GameTests() {
		PlayerPrefs.path = prefs;
		Fresh();
	}

	// The scene loaded afresh, with the game's statics as a new run has them.
	static void Fresh() {
		GameMaster.isPlaying = false;
		GameMaster.TimeGame = GameMaster.TimeStartGame = 0;
		ScoreManager.Score = ScoreManager.BestScore = 0;
		ScoreManager.Multi = 1;
		ShootCan.lastTime = 0;
		Program.Load();
	}

	static void Play(params string[] commands) {
		foreach (string command in commands)
			Program.Run(command);
	}

	// Frames until done, for 30 s at the most.
	static void Until(System.Func<bool> done) {
		// Each wait 0 is one frame of 1/60 s, so 1800 frames make 30 s. When the frames run out it
		// returns quietly, and the next assertion fails instead.
		for (int frames = 0; !done() && frames < 1800; frames++)
			Play("wait 0");
	}

	static string Text(string name) {
		return GameObject.Find(name).GetComponent<TextMesh>().text;
	}

	static string[] Labels() {
		// Instantiate names a copy after its source plus (Clone), so these are the labels copied
		// from the txtPoint prefab.
		return Engine.objects.Where(g => g.name == "txtPoint(Clone)").Select(g => g.GetComponent<TextMesh>().text).ToArray();
	}

	static GameObject[] Tagged(string tag) {
		return GameObject.FindGameObjectsWithTag(tag);
	}

	static ShootCan Shoot() {
		return GameObject.Find("_GM").GetComponent<ShootCan>();
	}

	static Vector3 OnScreen(Vector3 position) {
		return GameObject.Find("Main Camera").GetComponent<Camera>().WorldToScreenPoint(position);
	}

	// A can shot upward from x on the shooters' line, as ShootCan shoots them.
	static GameObject Launch(GameObject prefab, float x) {
		// With gravity 20 and drag 0, a start of 33 upward lifts the can about 27 units in 1.65 s,
		// to near y 17.
		GameObject can = (GameObject)Object.Instantiate(prefab, new Vector3(x, -10, 0), new Quaternion());
		can.rigidbody.velocity = new Vector3(0, 33, 0);
		return can;
	}

	// A quick swipe from the base at the can near the top of its flight; returns in the frame it is hit.
	static void Hit(GameObject can) {
		// Waits until the rise has slowed to a tenth, about 1.5 s after launch. The swipe's two
		// commands take two frames, short enough for the top throw speed.
		Until(() => can.rigidbody.velocity.y <= 3.3f);
		Vector3 p = OnScreen(can.transform.position + new Vector3(0, 1, 0));
		Play("touch began 240 100", "touch ended " + (int)p.x + " " + (int)p.y);
		Until(() => can == null);
	}

	[Fact]
	public void Play_HidesTheMenuAndStartsAFreshRound() {
		// A can has had time to launch within 3 s. Score and multiplier are then set by hand so
		// that the second Play must clear them, along with the cans.
		Play("click ButtonPlay", "wait 3", "key Escape");
		ScoreManager.Score = 7;
		ScoreManager.Multi = 4;
		Assert.NotEmpty(Tagged("Can"));
		Play("click ButtonPlay");
		Assert.Empty(Tagged("Can"));
		Assert.All(Tagged("MenuElement"), g => Assert.False(g.renderer.enabled || g.collider != null && g.collider.enabled));
		Assert.Equal(GameMaster.GameScaleTime, Time.timeScale);
		Play("wait 1");
		// After 1 s the clock reads 59, and the multiplier text is blank at a multiplier of 1.
		Assert.Equal(new[] { "0", "", "59" }, new[] { Text("txtScore"), Text("txtMulti"), Text("txtTime") });
	}

	[Fact]
	public void Exit_SavesABeatenBestScoreAndEnds() {
		Play("wait 0");
		ScoreManager.BestScore = 9;
		// Run returns false because the button quits. 9 beats the empty file's best, and
		// WriteAllLines ends the line with a newline, hence Trim.
		Assert.False(Program.Run("click ButtonExit"));
		Assert.Equal("BestScore=9", File.ReadAllText(prefs).Trim());
	}

	[Fact]
	public void PauseAndResume_FreezeTheRoundAndGoOnAtItsSpeed() {
		// GUI.Button sees a touch ending at (10, 790) at (10, 10), since GUI y counts from the
		// top. The asserts below show it pausing the round.
		Play("click ButtonPlay", "wait 1", "touch ended 10 790");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameObject.Find("ButtonResume").renderer.enabled && GameObject.Find("txtLabel1").renderer.enabled);
		Play("click ButtonResume");
		Assert.Equal(1.1f, Time.timeScale);
		Assert.False(GameObject.Find("ButtonResume").renderer.enabled);
		Play("key Escape");
		Assert.Equal(0f, Time.timeScale);
		Play("key Escape");
		Assert.Equal(1.1f, Time.timeScale);
		Play("pause");
		Assert.Equal(0f, Time.timeScale);
		// Sent away again while the menu is up, the round still goes on after Resume.
		Play("unpause", "pause");
		Play("click ButtonResume", "click ButtonPlay", "wait 1");
		// Paused frames run at scale 0 and add no game time, so 1 s before the pause and 1 s after
		// leave 58.
		Assert.Equal("58", Text("txtTime"));
	}

	[Fact]
	public void Launcher_ShootsEveryPeriodFromAnotherShooterWithAGlow() {
		Play("wait 5");
		Assert.Empty(Tagged("Can"));
		Play("click ButtonPlay");
		float last = ShootCan.lastTime;
		List<(float time, float x)> launches = new List<(float, float)>();
		Until(() => {
			if (ShootCan.lastTime != last)
				launches.Add((last = ShootCan.lastTime, Tagged("Can").Last().transform.position.x));
			return launches.Count == 8;
		});
		for (int i = 1; i < launches.Count; i++) {
			Assert.NotEqual(launches[i - 1].x, launches[i].x);
			// A launch lands on the first frame or fixed step past the period, so the gap may run
			// up to 0.02 s over 2.5.
			Assert.InRange(launches[i].time - launches[i - 1].time, 2.5f, 2.52f);
		}
		Assert.Contains(Engine.objects, g => g.name == "ShootGlow(Clone)" && g.transform.position.x == launches[7].x);
	}

	[Fact]
	public void Ball_FollowsTheFingerAndIsThrownAtThePointUnderIt() {
		Play("click ButtonPlay", "wait 1");
		GameObject ball = Tagged("Player").Single();
		// The ball rests on the Base: its top at 0.5 plus the radius of 0.5.
		Assert.Equal(1f, ball.transform.position.y, 2);
		Play("touch began 100 100");
		Assert.Equal(100, OnScreen(ball.transform.position).x, 0);
		Play("touch moved 300 100");
		Assert.Equal(300, OnScreen(ball.transform.position).x, 0);
		Play("touch ended 240 600");
		// One frame of swipe throws at the top speed, 70 along z, and a new ball takes the thrown
		// one's place.
		Assert.Equal(70f, ball.rigidbody.velocity.z);
		Assert.Equal(2, Tagged("Player").Length);
		// Once it reaches the cans' plane z = 0, the ball is near the point under where the finger
		// ended, (240, 600).
		Until(() => ball.transform.position.z >= 0);
		Vector3 p = OnScreen(ball.transform.position + new Vector3(0, 1, 0));
		Assert.InRange(p.x, 235, 245);
		Assert.InRange(p.y, 585, 615);
	}

	[Fact]
	public void Hit_ScoresWithTheMultiplierAndAddsASecond() {
		Play("click ButtonPlay");
		Hit(Launch(Shoot().can, 0));
		Assert.Equal(new[] { 1, 2 }, new[] { ScoreManager.Score, ScoreManager.Multi });
		// 60 s plus 1 for the hit.
		Assert.Equal(61f, GameMaster.TimeGame);
		Assert.Contains(Engine.objects, g => g.name == "ShineGlow(Clone)");
		Assert.Empty(Labels());
		Assert.InRange(Tagged("Player")[0].rigidbody.velocity.z, 0, 60);
	}

	[Fact]
	public void TimeCan_AddsFiveSecondsMore() {
		Play("click ButtonPlay");
		Hit(Launch(Shoot().canTime, 0));
		Assert.Equal(new[] { "+5sec" }, Labels());
		// 60 s plus 1 for the hit plus 5 more.
		Assert.Equal(66f, GameMaster.TimeGame);
	}

	[Fact]
	public void X3Can_ShootsAFivePointCanFromEachShooter() {
		Play("click ButtonPlay");
		Hit(Launch(Shoot().canX3, 0));
		Assert.Equal(new[] { "X3" }, Labels());
		// The X3 can brings three new cans, one from each shooter at x -6, 0 and 6.
		Assert.Equal(new[] { -6f, 0f, 6f }, Tagged("Can").Select(c => c.transform.position.x));
		Assert.All(Tagged("Can"), c => Assert.Equal(5, c.GetComponent<CanBehavior>().PointValue));
	}

	[Fact]
	public void SlowCan_SlowsTheGameForAWhileAndResumeKeepsThatSpeed() {
		Play("click ButtonPlay");
		Hit(Launch(Shoot().canSlow, 0));
		Assert.Equal(new[] { "Slow" }, Labels());
		Assert.Equal(new[] { -6f, 0f, 6f }, Tagged("Can").Select(c => c.transform.position.x));
		// Waits count frames of real time, so the 0.07 scale doesn't stretch them. The slow phase
		// starts between 0.45 and 0.55 s after the hit.
		Play("wait 0.45");
		Assert.Equal(1.1f, Time.timeScale);
		Play("wait 0.1");
		Assert.Equal(0.07f, Time.timeScale);
		// Pausing and resuming in the middle of the phase brings back 0.07, not the round's 1.1.
		Play("touch ended 10 790", "click ButtonResume", "wait 2.6");
		Assert.Equal(0.07f, Time.timeScale);
		Play("wait 0.3");
		Assert.Equal(1.1f, Time.timeScale);
		// A slow can that meets the ball while the game runs slow starts the phase again; the fixed
		// step still comes back to its own value.
		Hit(Launch(Shoot().canSlow, 0));
		Play("wait 0.55");
		Object.Instantiate(Shoot().canSlow, Tagged("Player").Last().transform.position, new Quaternion());
		Play("wait 11");
		Assert.Equal(1.1f, Time.timeScale);
		Assert.Equal(0.02f, Time.fixedDeltaTime, 6);
	}

	// Destroy waits for the frame's end, yet a can the first sweep took doesn't score again in the
	// second bomb's sweep, nor the other way round.
	[Fact]
	public void BombCan_SweepsEveryCanOnceAndAnotherBombSweepsTheRest() {
		Play("click ButtonPlay");
		// Two bombs and two plain cans are launched in the same frame and rise side by side.
		// Hitting the first bomb takes them all.
		GameObject[] cans = { Launch(Shoot().canBomb, 0), Launch(Shoot().can, -6), Launch(Shoot().canBomb, 6), Launch(Shoot().can, 3) };
		Hit(cans[0]);
		Assert.Equal(new[] { "Pow", "Super" }, Labels());
		Assert.Equal(new[] { 10 + 2 + 30 + 4, 5 }, new[] { ScoreManager.Score, ScoreManager.Multi });
		// c == null uses Object's operator, which is true once the engine has marked the object
		// destroyed at a frame's end.
		Assert.All(cans, c => Assert.True(c == null));
	}

	[Fact]
	public void Miss_AFallenCanResetsTheMultiplierAFallenBallIsReplaced() {
		Play("click ButtonPlay", "wait 0.2");
		GameObject ball = Tagged("Player").Single(), can = Launch(Shoot().can, 0);
		ScoreManager.Multi = 4;
		// At about 30 units in front of the camera, screen x 479 is near world x 10.35, past the
		// Base's half-width of 10, so the ball falls off. Losing it leaves the multiplier alone.
		Play("touch began 479 100", "wait 2");
		Assert.True(ball == null);
		Assert.Single(Tagged("Player"));
		Assert.Equal(4, ScoreManager.Multi);
		Until(() => can == null);
		// The missed can falling away is what resets the multiplier to 1.
		Assert.Equal(1, ScoreManager.Multi);
	}

	[Fact]
	public void Clock_CountsDownAndEndsTheRoundAtZero() {
		Play("click ButtonPlay", "wait 2");
		Assert.Equal("58", Text("txtTime"));
		Play("wait 59");
		Assert.False(GameMaster.isPlaying);
		Assert.Equal("00", Text("txtTime"));
		// Menu elements come back in scene order: Play, Resume, Exit, then the label. After a
		// round only Play and Exit show.
		Assert.Equal(new[] { true, false, true, false }, Tagged("MenuElement").Select(g => g.renderer.enabled));
		Assert.Empty(Tagged("Can").Concat(Tagged("Player")));
	}

	[Fact]
	public void Score_IsShownAndABeatenBestOutlivesTheRun() {
		Play("click ButtonPlay");
		Hit(Launch(Shoot().can, 0));
		Play("wait 0.1");
		Assert.Equal(new[] { "1", "X2", "Best: 1" }, new[] { Text("txtScore"), Text("txtMulti"), Text("txtBest") });
		Play("quit");
		// Fresh zeroes the statics, and Program.Load has PlayerPrefs read the file again, so the
		// best shown can only come from the file.
		Fresh();
		Play("click ButtonPlay", "wait 0.1");
		Assert.Equal("Best: 1", Text("txtBest"));
		// A phone kills a paused app with no quit: the best is saved when the app is sent away.
		Hit(Launch(Shoot().can, 0));
		Hit(Launch(Shoot().can, 0));
		int best = ScoreManager.BestScore;
		// pause sends OnApplicationPause(true), and Fresh follows with no quit.
		Play("pause");
		Fresh();
		Play("click ButtonPlay", "wait 0.1");
		Assert.Equal("Best: " + best, Text("txtBest"));
	}

	[Fact]
	public void Multiplier_CapsAtX8InTheScore12InTheCountAndX8OnScreen() {
		Play("click ButtonPlay");
		GameObject can = Launch(Shoot().can, 0);
		can.GetComponent<CanBehavior>().PointValue = 5;
		Until(() => can.rigidbody.velocity.y <= 5);
		ScoreManager.Multi = 12;
		Hit(can);
		Play("wait 0.1");
		// 40 is 5 points times the capped 8, not 5 times 12. The count itself stays 12, and the
		// label shows the can's own 5.
		Assert.Equal(new[] { 40, 12 }, new[] { ScoreManager.Score, ScoreManager.Multi });
		Assert.Equal(new[] { "+5" }, Labels());
		Assert.Equal("X8", Text("txtMulti"));
	}

	[Fact]
	public void Launcher_PeriodShortensAsTheMultiplierGrows() {
		// Each pair is a multiplier and the launcher period it gives. Every pass starts a new run,
		// so the first launch is timed from Play.
		foreach ((int multi, float period) in new[] { (3, 2.5f), (6, 1.6f), (7, 1f), (10, 0.7f), (11, 0.55f) }) {
			Fresh();
			Play("click ButtonPlay");
			ScoreManager.Multi = multi;
			float start = ShootCan.lastTime;
			Until(() => Tagged("Can").Length > 0);
			Assert.InRange(ShootCan.lastTime - start, period, period + 0.02f);
		}
	}

	[Fact]
	public void Throw_SpeedFallsFrom70To20AsTheSwipeTakesLonger() {
		Play("click ButtonPlay", "wait 0.5");
		foreach ((string wait, float speed) in new[] { ("0.2", 70f), ("0.5", 48.78f), ("1", 20f) }) {
			Play("touch began 240 100", "wait " + wait, "touch ended 240 600");
			// The ball prefab is built with drag 2, so the newest ball whose drag is 0 is taken as
			// the thrown one. Speeds are checked to one decimal place.
			Assert.Equal(speed, Tagged("Player").Last(b => b.rigidbody.drag == 0).rigidbody.velocity.z, 1);
		}
	}

	[Fact]
	public void BestScore_IsWrittenOnlyWhenBeaten() {
		// One hit scores 1, below the stored 5. The file must still read exactly as written,
		// without the newline that WriteAllLines in Save would add.
		File.WriteAllText(prefs, "BestScore=5");
		Fresh();
		Play("click ButtonPlay");
		Hit(Launch(Shoot().can, 0));
		Play("wait 0.1", "quit");
		Assert.Equal("Best: 5", Text("txtBest"));
		Assert.Equal("BestScore=5", File.ReadAllText(prefs));
	}
}
