// The host's part, in the engine's place: builds the scene in code (no scene file; art is a blank
// placeholder) and plays it from typed commands, one frame of 1/60 s a command, printing each frame.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program {

	const float FrameTime = 1 / 60f;

	static void Main() {
		Load();
		string line;
		// Reads commands until input ends. Run returns false once a quit has happened, and the
		// loop then returns before printing, so the Quit below runs only when input runs out.
		while ((line = Console.ReadLine()) != null) {
			if (!Run(line))
				return;
			Console.Write(Print());
		}
		Application.Quit();
	}

	// The scene, on a screen of 480x800: camera at (0,12,-50), base at (0,0,-20), shooters at y -10
	// on the cans' plane z = 0, the menu and the text meshes at z = -30.
	public static void Load() {
		Engine.Load();
		Screen.width = 480;
		Screen.height = 800;

		// The glow and the point label are built in the scene and then taken out of it by
		// Engine.Prefab, so they get no messages and Find misses them. The cans keep them, and
		// what shows up in play are copies named with (Clone).
		GameObject shineGlow = Engine.Prefab(Seen(Place("ShineGlow", 0, 0, 0)));
		TextMesh txtPoint = Engine.Prefab(Text("txtPoint", 0, 0, 0).gameObject).GetComponent<TextMesh>();
		GameObject ball = Body("ball", "Player", 0.5f, 2);
		ball.AddComponent<BallBehavior>().minY = -15;

		GameObject camera = Place("Main Camera", 0, 12, -50);
		camera.AddComponent<Camera>();
		Throw thrower = camera.AddComponent<Throw>();
		thrower.ball = Engine.Prefab(ball);
		thrower.theBase = Seen(Place("Base", 0, 0, -20));
		thrower.theBase.AddComponent<BoxCollider>().size = new Vector3(20, 1, 2);
		thrower.distance = 20;

		GameObject gm = Place("_GM", 0, 0, 0);
		GameMaster master = gm.AddComponent<GameMaster>();
		master.txtTime = Text("txtTime", 5, 22, -30);
		master.pause_skin = new GUISkin();
		ScoreManager score = gm.AddComponent<ScoreManager>();
		score.txtScore = Text("txtScore", 0, 22, -30);
		score.txtMulti = Text("txtMulti", 0, 20.5f, -30);
		score.txtBest = Text("txtBest", -4, 22, -30);
		ShootCan shoot = gm.AddComponent<ShootCan>();
		shoot.can = Can<CanBehavior>("CanNormal", shineGlow, txtPoint);
		shoot.canTime = Can<CanBehavior>("CanTime", shineGlow, txtPoint);
		shoot.canX3 = Can<CanX3Behavior>("CanX3", shineGlow, txtPoint);
		shoot.canSlow = Can<CanSlowBehavior>("CanSlow", shineGlow, txtPoint);
		shoot.canBomb = Can<CanBombBehavior>("CanBomb", shineGlow, txtPoint);
		shoot.shootGlow = Engine.Prefab(Seen(Place("ShootGlow", 0, 0, 0)));
		shoot.shooter1 = Place("Shooter1", -6, -10, 0).transform;
		shoot.shooter2 = Place("Shooter2", 0, -10, 0).transform;
		shoot.shooter3 = Place("Shooter3", 6, -10, 0).transform;

		string[] buttons = { "ButtonPlay", "ButtonResume", "ButtonExit" };
		for (int i = 0; i < buttons.Length; i++) {
			// The buttons stack at y 16, 13 and 10. A click command reaches ButtonPlayClick only
			// through this enabled collider.
			GameObject button = Seen(Place(buttons[i], 0, 16 - 3 * i, -30));
			button.tag = "MenuElement";
			button.AddComponent<ButtonPlayClick>().audioClick = new AudioClip();
			button.AddComponent<AudioSource>();
			button.AddComponent<BoxCollider>();
		}
		GameObject label = Text("txtLabel1", 0, 19, -30).gameObject;
		label.tag = "MenuElement";
		label.renderer.enabled = false;
		// Resume and the label start hidden. Turning off Resume's collider as well keeps a click
		// from sending it OnMouseDown, which Engine.Frame sends only to an enabled collider.
		GameObject.Find("ButtonResume").renderer.enabled = false;
		GameObject.Find("ButtonResume").collider.enabled = false;
	}

	static GameObject Place(string name, float x, float y, float z) {
		GameObject g = new GameObject(name);
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// Only objects given a Renderer here are printed, so the camera, _GM and the shooters never
	/// appear in a frame.
	/// </summary>
	static GameObject Seen(GameObject g) {
		g.AddComponent<Renderer>();
		return g;
	}

	static TextMesh Text(string name, float x, float y, float z) {
		return Seen(Place(name, x, y, z)).AddComponent<TextMesh>();
	}

	static GameObject Body(string name, string tag, float radius, float drag) {
		GameObject g = Seen(Place(name, 0, 0, 0));
		g.tag = tag;
		g.AddComponent<Rigidbody>().drag = drag;
		g.AddComponent<SphereCollider>().radius = radius;
		return g;
	}

	/// <summary>
	/// dynamic sets minY, shineGlow and txtPoint by name at run time, since the constraint only
	/// promises a MonoBehaviour. A T lacking one of them throws when its line runs.
	/// </summary>
	static GameObject Can<T>(string name, GameObject shineGlow, TextMesh txtPoint) where T : MonoBehaviour, new() {
		GameObject can = Body(name, "Can", 1, 0);
		dynamic behaviour = can.AddComponent<T>();
		behaviour.minY = -15;
		behaviour.shineGlow = shineGlow;
		behaviour.txtPoint = txtPoint;
		return Engine.Prefab(can);
	}

	// One command and its frame; false once the game has quit.
	public static bool Run(string line) {
		// A blank line gives no words, so FirstOrDefault is null and falls to the usage message,
		// though a frame still runs. A command missing its argument throws
		// IndexOutOfRangeException.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault()) {
		case "click":
			Engine.Click(words[1]);
			break;
		case "touch":
			// Phase names ignore case, and the numbers use the invariant culture, so 1.5 parses
			// the same on any locale.
			Engine.Touch(Enum.Parse<TouchPhase>(words[1], true), float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
			break;
		case "key":
			Engine.KeyDown(Enum.Parse<KeyCode>(words[1]));
			break;
		case "pause":
		case "unpause":
			Engine.Pause(words[0] == "pause");
			break;
		case "wait":
			// wait N runs round(N*60) frames in all: this loop runs one fewer and the frame below
			// is the last. For example, wait 2 gives 119 here plus 1, and wait 0 still gives one
			// frame.
			for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60); i > 1; i--)
				Engine.Frame(FrameTime);
			break;
		case "quit":
			// quit runs no frame.
			Application.Quit();
			return false;
		default:
			Console.Error.WriteLine("commands: click NAME, touch began|moved|ended X Y, key Escape, pause, unpause, wait SECONDS, quit");
			break;
		}
		Engine.Frame(FrameTime);
		// Also false when a script quits during the frame, as clicking ButtonExit does.
		return Engine.running;
	}

	// A line for each scene object whose renderer is on: its name, its screen position and its text.
	public static string Print() {
		Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
		StringBuilder frame = new StringBuilder();
		foreach (GameObject g in Engine.objects.Where(g => g.renderer != null && g.renderer.enabled)) {
			// Screen y counts up from the bottom. The Base is 30 ahead of the camera and 12 below
			// it, so it prints at x 240, y 123.
			Vector3 p = camera.WorldToScreenPoint(g.transform.position);
			TextMesh text = g.GetComponent<TextMesh>();
			frame.AppendLine(g.name + " " + (int)Math.Round(p.x) + " " + (int)Math.Round(p.y) + (text != null ? " \"" + text.text + "\"" : ""));
		}
		return frame.AppendLine().ToString();
	}
}
