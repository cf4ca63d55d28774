/*
 * Handles a slow can, which is hit by a Player collider or swept by a bomb. When that happens it
 * scores PointValue, raises the multiplier, shows "Slow" and calls MakeSlow on the GameMaster of
 * the "_GM" object. It also fires three bonus cans worth 5 points each, one from each of the three
 * shooters of that object's ShootCan. A fall below minY resets the multiplier and removes the can
 * without scoring. Both SelfDestroy overloads add one second to GameMaster.TimeGame and destroy
 * the can last.
 */
using UnityEngine;

public class CanSlowBehavior : MonoBehaviour {
	
	public float minY;
	
	public GameObject shineGlow;
	public TextMesh txtPoint;

	/// <summary>
	/// Set in Start; both SelfDestroy overloads read the prefabs and shooter transforms from it, so
	/// they need Start to have run first.
	/// </summary>
	private ShootCan refShootCan;

	public int PointValue = 1;
	
	// Use this for initialization
	void Start () {
		// Looks up the object named "_GM" once here; SelfDestroy looks it up again for GameMaster
		// on each call.
		refShootCan = GameObject.Find("_GM").GetComponent<ShootCan>();
	}
	
	// Update is called once per frame
	void Update () {
		if (this.transform.position.y < minY)
		{
			ScoreManager.ResetMulti();
			Destroy(this.gameObject);
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		foreach (ContactPoint contact in collision.contacts)
		{
			if (contact.otherCollider.tag == "Player")
			{
				SelfDestroy(contact);
				break;
			}
		}
	}

	
	/// <summary>
	/// Called from a Player collision. Unlike the parameterless overload, it pushes the player's
	/// rigidbody away with an explosion of force 2000 and radius 3, centred on this can.
	/// </summary>
	public void SelfDestroy(ContactPoint contact)
	{
		ScoreManager.AddScore(PointValue);
		ScoreManager.AddMulti();
		contact.otherCollider.rigidbody.AddExplosionForce(2000, contact.thisCollider.transform.position, 3);
		
		GameObject cloneGlow = Instantiate(shineGlow, this.transform.position, this.transform.rotation) as GameObject;
		Destroy(cloneGlow, 2);
		
		TextMesh cloneTxt = Instantiate(txtPoint, this.transform.position, new Quaternion(0, 0, 0, 0)) as TextMesh;
		cloneTxt.text = "Slow";
		Destroy(cloneTxt.gameObject, 2);

		GameObject.Find("_GM").GetComponent<GameMaster>().MakeSlow();
		// Stores the current time in the static ShootCan.lastTime, which is shared with ShootCan.
		ShootCan.lastTime = Time.time;
		// make extra cans

		GameObject tempCan = Instantiate(refShootCan.can, refShootCan.shooter1.transform.position, refShootCan.shooter1.transform.rotation) as GameObject;
		// Spawned cans get PointValue 5, so hitting one scores 5 and shows "+5" through the
		// PointValue > 1 branch in CanBehavior; the can prefab must carry a CanBehavior.
		tempCan.GetComponent<CanBehavior>().PointValue = 5;
		// The int overload of Random.Range excludes its upper bound, so the upward speed is 32 or
		// 33.
		tempCan.rigidbody.velocity = new Vector3(0, Random.Range(32 , 34), 0);
		// These are int ranges too: torque x falls in -200..99, y in -200..199 and z in -400..399.
		tempCan.rigidbody.AddTorque(new Vector3(Random.Range(-200, 100), Random.Range(-200, 200), Random.Range(-400, 400)));
		GameObject tempShootGlow = Instantiate(refShootCan.shootGlow, refShootCan.shooter1.transform.position, refShootCan.shooter1.transform.rotation) as GameObject;
		Destroy(tempShootGlow, 3);

		
		// Each shooter gets the same launch; only the position and rotation differ.
		tempCan = Instantiate(refShootCan.can, refShootCan.shooter2.transform.position, refShootCan.shooter2.transform.rotation) as GameObject;
		tempCan.GetComponent<CanBehavior>().PointValue = 5;
		tempCan.rigidbody.velocity = new Vector3(0, Random.Range(32 , 34), 0);
		tempCan.rigidbody.AddTorque(new Vector3(Random.Range(-200, 100), Random.Range(-200, 200), Random.Range(-400, 400)));
		tempShootGlow = Instantiate(refShootCan.shootGlow, refShootCan.shooter2.transform.position, refShootCan.shooter2.transform.rotation) as GameObject;
		Destroy(tempShootGlow, 3);

		
		tempCan = Instantiate(refShootCan.can, refShootCan.shooter3.transform.position, refShootCan.shooter3.transform.rotation) as GameObject;
		tempCan.GetComponent<CanBehavior>().PointValue = 5;
		tempCan.rigidbody.velocity = new Vector3(0, Random.Range(32 , 34), 0);
		tempCan.rigidbody.AddTorque(new Vector3(Random.Range(-200, 100), Random.Range(-200, 200), Random.Range(-400, 400)));
		tempShootGlow = Instantiate(refShootCan.shootGlow, refShootCan.shooter3.transform.position, refShootCan.shooter3.transform.rotation) as GameObject;
		Destroy(tempShootGlow, 3);


		GameMaster.TimeGame += 1;
		
		Destroy(this.gameObject);
	}


	/// <summary>
	/// Called by the bomb sweep in CanBombBehavior; it applies no explosion force and launches the
	/// bonus cans slightly faster.
	/// </summary>
	public void SelfDestroy()
	{
		ScoreManager.AddScore(PointValue);
		ScoreManager.AddMulti();
		
		GameObject cloneGlow = Instantiate(shineGlow, this.transform.position, this.transform.rotation) as GameObject;
		Destroy(cloneGlow, 2);
		
		TextMesh cloneTxt = Instantiate(txtPoint, this.transform.position, new Quaternion(0, 0, 0, 0)) as TextMesh;
		cloneTxt.text = "Slow";
		Destroy(cloneTxt.gameObject, 2);
		
		GameObject.Find("_GM").GetComponent<GameMaster>().MakeSlow();
		ShootCan.lastTime = Time.time;
		// make extra cans
		
		GameObject tempCan = Instantiate(refShootCan.can, refShootCan.shooter1.transform.position, refShootCan.shooter1.transform.rotation) as GameObject;
		tempCan.GetComponent<CanBehavior>().PointValue = 5;
		// Here the range is 32 to 35, one value wider than in the collision overload.
		tempCan.rigidbody.velocity = new Vector3(0, Random.Range(32 , 36), 0);
		tempCan.rigidbody.AddTorque(new Vector3(Random.Range(-200, 100), Random.Range(-200, 200), Random.Range(-400, 400)));
		GameObject tempShootGlow = Instantiate(refShootCan.shootGlow, refShootCan.shooter1.transform.position, refShootCan.shooter1.transform.rotation) as GameObject;
		Destroy(tempShootGlow, 3);

		tempCan = Instantiate(refShootCan.can, refShootCan.shooter2.transform.position, refShootCan.shooter2.transform.rotation) as GameObject;
		tempCan.GetComponent<CanBehavior>().PointValue = 5;
		tempCan.rigidbody.velocity = new Vector3(0, Random.Range(32 , 36), 0);
		tempCan.rigidbody.AddTorque(new Vector3(Random.Range(-200, 100), Random.Range(-200, 200), Random.Range(-400, 400)));
		tempShootGlow = Instantiate(refShootCan.shootGlow, refShootCan.shooter2.transform.position, refShootCan.shooter2.transform.rotation) as GameObject;
		Destroy(tempShootGlow, 3);
		
		tempCan = Instantiate(refShootCan.can, refShootCan.shooter3.transform.position, refShootCan.shooter3.transform.rotation) as GameObject;
		tempCan.GetComponent<CanBehavior>().PointValue = 5;
		tempCan.rigidbody.velocity = new Vector3(0, Random.Range(32 , 36), 0);
		tempCan.rigidbody.AddTorque(new Vector3(Random.Range(-200, 100), Random.Range(-200, 200), Random.Range(-400, 400)));
		tempShootGlow = Instantiate(refShootCan.shootGlow, refShootCan.shooter3.transform.position, refShootCan.shooter3.transform.rotation) as GameObject;
		Destroy(tempShootGlow, 3);

		GameMaster.TimeGame += 1;
		
		Destroy(this.gameObject);
	}
}
