/*
 * Runs a bonus can that can be scored once. If it falls below minY it resets the multiplier and
 * removes itself. If a Player-tagged collider hits it, it scores with the current multiplier,
 * raises the multiplier, pushes the ball away and launches one regular can from each of the three
 * shooters on the ShootCan component of the "_GM" object. Each of those cans is worth 5 points,
 * and the round gains one second. Start must have set refShootCan before either SelfDestroy runs.
 * It writes static state owned by ScoreManager, ShootCan and GameMaster.
 */
using UnityEngine;

public class CanX3Behavior : MonoBehaviour {

	public float minY;
	private ShootCan refShootCan;
	public int PointValue = 1;
	public GameObject shineGlow;
	public TextMesh txtPoint;

	void Start () {
		refShootCan = GameObject.Find("_GM").GetComponent<ShootCan>();
	}
	
	// Update is called once per frame
	void Update () {
		// A can that drops out of play unhit counts as a miss, so the multiplier goes back to 1.
		if (transform.position.y < minY) {
			ScoreManager.ResetMulti();
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Only the first Player contact counts; the break keeps a multi-contact collision from scoring
	/// and spawning twice.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		// check all contacs
		foreach (ContactPoint contact in collision.contacts) {
			// ball
			if (contact.otherCollider.tag == "Player") {
				SelfDestroy (contact);
				break;
			}
		}
	}
	
	public void SelfDestroy(ContactPoint contact) {
		// AddScore reads Multi before AddMulti raises it: with Multi 3 and PointValue 1 this adds
		// 3, then Multi becomes 4.
		ScoreManager.AddScore (PointValue);
		ScoreManager.AddMulti ();
		// Pushes the ball out from the can's centre with force 2000 within radius 3.
		contact.otherCollider.rigidbody.AddExplosionForce (2000f, contact.thisCollider.transform.position, 3f);
		GameObject cloneGlow = Instantiate(shineGlow, transform.position, transform.rotation) as GameObject;
		Destroy (cloneGlow, 2);
		TextMesh cloneTxt = Instantiate(txtPoint, transform.position, new Quaternion(0,0,0,0)) as TextMesh;
		cloneTxt.text = "X3";
		Destroy (cloneTxt.gameObject, 2);
		// ShootCan times its next shot from lastTime, so this delays the regular stream by a full
		// period while the three extra cans fly.
		ShootCan.lastTime = Time.time;
		GameObject clone = Instantiate(refShootCan.can, refShootCan.shooter1.transform.position, refShootCan.shooter1.transform.rotation) as GameObject;
		// Each extra can is worth 5, so with the multiplier at its scoring cap of 8 each hit gives
		// 40.
		clone.GetComponent<CanBehavior>().PointValue = 5;
		// A fixed 34 upward, the top of the 31 to 34 speeds ShootCan uses.
		clone.rigidbody.velocity = new Vector3(0,34,0);
		clone.rigidbody.AddTorque(new Vector3(Random.Range(-200,100), Random.Range(-200,200), Random.Range(-400,400)));
		GameObject cloneGlow1 = Instantiate(refShootCan.shootGlow, refShootCan.shooter1.transform.position, refShootCan.shooter1.transform.rotation) as GameObject;
		Destroy (cloneGlow1, 3);
		clone = Instantiate(refShootCan.can, refShootCan.shooter2.transform.position, refShootCan.shooter2.transform.rotation) as GameObject;
		clone.GetComponent<CanBehavior>().PointValue = 5;
		clone.rigidbody.velocity = new Vector3(0,34,0);
		clone.rigidbody.AddTorque(new Vector3(Random.Range(-200,100), Random.Range(-200,200), Random.Range(-400,400)));
		GameObject cloneGlow2 = Instantiate(refShootCan.shootGlow, refShootCan.shooter2.transform.position, refShootCan.shooter2.transform.rotation) as GameObject;
		Destroy (cloneGlow2, 3);
		clone = Instantiate(refShootCan.can, refShootCan.shooter3.transform.position, refShootCan.shooter3.transform.rotation) as GameObject;
		clone.GetComponent<CanBehavior>().PointValue = 5;
		clone.rigidbody.velocity = new Vector3(0,34,0);
		clone.rigidbody.AddTorque(new Vector3(Random.Range(-200,100), Random.Range(-200,200), Random.Range(-400,400)));
		GameObject cloneGlow3 = Instantiate(refShootCan.shootGlow, refShootCan.shooter3.transform.position, refShootCan.shooter3.transform.rotation) as GameObject;
		Destroy (cloneGlow3, 3);
		// GameMaster subtracts elapsed game seconds from TimeGame, so this adds one second to the
		// clock shown.
		GameMaster.TimeGame += 1;
		Destroy (gameObject);
	}

	/// <summary>
	/// Same effects as the contact version but without the push on the ball, for callers that have
	/// no contact point.
	/// </summary>
	public void SelfDestroy() {
		ScoreManager.AddScore (PointValue);
		ScoreManager.AddMulti ();
		GameObject cloneGlow = Instantiate(shineGlow, transform.position, transform.rotation) as GameObject;
		Destroy (cloneGlow, 2);
		TextMesh cloneTxt = Instantiate(txtPoint, transform.position, new Quaternion(0,0,0,0)) as TextMesh;
		cloneTxt.text = "X3";
		Destroy (cloneTxt.gameObject, 2);
		ShootCan.lastTime = Time.time;
		GameObject clone = Instantiate(refShootCan.can, refShootCan.shooter1.transform.position, refShootCan.shooter1.transform.rotation) as GameObject;
		clone.GetComponent<CanBehavior>().PointValue = 5;
		clone.rigidbody.velocity = new Vector3(0,34,0);
		clone.rigidbody.AddTorque(new Vector3(Random.Range(-200,100), Random.Range(-200,200), Random.Range(-400,400)));
		GameObject cloneGlow1 = Instantiate(refShootCan.shootGlow, refShootCan.shooter1.transform.position, refShootCan.shooter1.transform.rotation) as GameObject;
		Destroy (cloneGlow1, 3);
		clone = Instantiate(refShootCan.can, refShootCan.shooter2.transform.position, refShootCan.shooter2.transform.rotation) as GameObject;
		clone.GetComponent<CanBehavior>().PointValue = 5;
		clone.rigidbody.velocity = new Vector3(0,34,0);
		clone.rigidbody.AddTorque(new Vector3(Random.Range(-200,100), Random.Range(-200,200), Random.Range(-400,400)));
		GameObject cloneGlow2 = Instantiate(refShootCan.shootGlow, refShootCan.shooter2.transform.position, refShootCan.shooter2.transform.rotation) as GameObject;
		Destroy (cloneGlow2, 3);
		clone = Instantiate(refShootCan.can, refShootCan.shooter3.transform.position, refShootCan.shooter3.transform.rotation) as GameObject;
		clone.GetComponent<CanBehavior>().PointValue = 5;
		clone.rigidbody.velocity = new Vector3(0,34,0);
		clone.rigidbody.AddTorque(new Vector3(Random.Range(-200,100), Random.Range(-200,200), Random.Range(-400,400)));
		GameObject cloneGlow3 = Instantiate(refShootCan.shootGlow, refShootCan.shooter3.transform.position, refShootCan.shooter3.transform.rotation) as GameObject;
		Destroy (cloneGlow3, 3);
		GameMaster.TimeGame += 1;
		Destroy (gameObject);
	}
}
