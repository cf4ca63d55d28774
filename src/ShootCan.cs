/*
 * Launches cans upward from one of three shooter points on a timer while GameMaster.isPlaying is
 * true. Each frame the interval is recomputed from ScoreManager.Multi, so higher multipliers fire
 * faster. A launch picks a shooter different from the previous one and picks the can type at
 * random. It then gives the can an upward speed and random spin, and spawns a glow that is
 * destroyed after 3 seconds. lastTime is static and holds the time of the last launch.
 */
using UnityEngine;

public class ShootCan : MonoBehaviour {

	private float period;
	public static float lastTime;
	public GameObject can;
	public GameObject canX3;
	public GameObject canTime;
	public GameObject canSlow;
	public GameObject canBomb;
	public GameObject shootGlow;
	private int lastShooter;

	public Transform shooter1, shooter2, shooter3;

	// Use this for initialization
	void Start () {
		lastTime = Time.time;
		lastShooter = 0;
	}

	/// <summary>
	/// Maps the multiplier to seconds between launches: for example, Multi 5 gives 1.6, Multi 8
	/// gives 0.7 and Multi 11 gives 0.55.
	/// </summary>
	void UpdatePeriod() {
		if(ScoreManager.Multi <= 3) {
			period = 2.5f;
		} else if(ScoreManager.Multi <= 6) {
			period = 1.6f;
		} else if(ScoreManager.Multi <= 7) {
			period = 1f;
		} else if(ScoreManager.Multi <= 10) {
			period = 0.7f;
		} else {
			period = 0.55f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(GameMaster.isPlaying) {
			UpdatePeriod();
			if(Time.time - lastTime > period) {
				int shooter;
				// Integer Random.Range excludes its upper bound, so this draws 1 to 3 until it
				// differs from lastShooter; on the first launch lastShooter is 0, so any draw
				// passes.
				do {
					shooter = Random.Range (1, 4);
				} while(shooter == lastShooter);
				lastTime = Time.time;
				lastShooter = shooter;
				Transform shooterTransform;
				if(shooter == 1) {
					shooterTransform = shooter1;
				} else if(shooter == 2) {
					shooterTransform = shooter2;
				} else {
					shooterTransform = shooter3;
				}

				GameObject curCan = null;
				// Only 8 and 9 of 0 to 9 pass, so there is a 20% chance of a special can, 5% for
				// each of the four kinds.
				int value = Random.Range(0, 10);
				if(value > 7) {
					value = Random.Range (1, 5);
					if(value == 1) {
						curCan = canX3;
					} else if(value == 2) {
						curCan = canTime;
					} else if(value == 3) {
						curCan = canSlow;
					} else if(value == 4) {
						curCan = canBomb;
					}
				} else {
					curCan = can;
				}
				GameObject clone = Instantiate(curCan, shooterTransform.transform.position, shooterTransform.transform.rotation) as GameObject;
				clone.rigidbody.velocity = new Vector3(0,Random.Range(31,35), 0);
				clone.rigidbody.AddTorque(new Vector3(Random.Range(-200,100), Random.Range(-200,200), Random.Range(-400,400)));
				
				GameObject cloneGlow = Instantiate(shootGlow, shooterTransform.position, shooterTransform.rotation) as GameObject;
				Destroy(cloneGlow, 3);
			}
		}
	}
}
