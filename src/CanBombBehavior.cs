using UnityEngine;

public class CanBombBehavior : MonoBehaviour {
	
	public float minY;
	
	public GameObject shineGlow;
	public TextMesh txtPoint;

	public int PointValue = 10;
	
	// Use this for initialization
	void Start () {
		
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
	
	public void SelfDestroy(ContactPoint contact)
	{
		ScoreManager.AddScore(PointValue);
		ScoreManager.AddMulti();
		contact.otherCollider.rigidbody.AddExplosionForce(2000, contact.thisCollider.transform.position, 3);
		
		GameObject cloneGlow = Instantiate(shineGlow, this.transform.position, this.transform.rotation) as GameObject;
		// The bomb's glow lasts 10 s against 2 s for other cans.
		Destroy(cloneGlow, 10);

		TextMesh cloneTxt = Instantiate(txtPoint, this.transform.position, new Quaternion(0, 0, 0, 0)) as TextMesh;
		cloneTxt.text = "Pow";
		Destroy(cloneTxt.gameObject, 2);
		
		GameMaster.TimeGame += 1;
		
		// Destroy takes effect at the end of the frame, so this bomb can still turn up in the tag
		// search below.
		Destroy(this.gameObject);

		// Every can tagged "Can" scores its own PointValue and raises the multiplier once. Names
		// that match no branch are skipped. A swept can is untagged, so a chained bomb's sweep
		// doesn't take it again, and one that sweep took is skipped here.
		GameObject[] cans = GameObject.FindGameObjectsWithTag("Can");
		foreach (GameObject can in cans)
		{
			if (can.tag != "Can")
				continue;
			can.tag = "Untagged";
			if (can.name.Contains("CanNormal"))
				can.GetComponent<CanBehavior>().SelfDestroy();
			else if (can.name.Contains("CanSlow"))
				can.GetComponent<CanSlowBehavior>().SelfDestroy();
			else if (can.name.Contains("CanTime"))
				can.GetComponent<CanBehavior>().SelfDestroy();
			else if (can.name.Contains("CanX3"))
				can.GetComponent<CanX3Behavior>().SelfDestroy();
			else if (can.name.Contains("CanBomb") && can != this.gameObject) // CAREFUL combo!
				can.GetComponent<CanBombBehavior>().SelfDestroy();
		}
	}
	
	/// <summary>
	/// Sweep-triggered version: it shows "Super" and sweeps all non-bomb cans.
	/// </summary>
	public void SelfDestroy()
	{
		ScoreManager.AddScore(PointValue);
		ScoreManager.AddMulti();
		
		GameObject cloneGlow = Instantiate(shineGlow, this.transform.position, this.transform.rotation) as GameObject;
		Destroy(cloneGlow, 10);
		
		TextMesh cloneTxt = Instantiate(txtPoint, this.transform.position, new Quaternion(0, 0, 0, 0)) as TextMesh;
		cloneTxt.text = "Super";
		Destroy(cloneTxt.gameObject, 2);
		
		GameMaster.TimeGame += 1;
		
		Destroy(this.gameObject);

		GameObject[] cans = GameObject.FindGameObjectsWithTag("Can");
		foreach (GameObject can in cans)
		{
			// With no CanBomb branch here, a chain stops after one more bomb; other bombs keep their
			// tag for the first bomb's loop.
			if (!can.name.Contains("CanBomb"))
				can.tag = "Untagged";
			if (can.name.Contains("CanNormal"))
				can.GetComponent<CanBehavior>().SelfDestroy();
			else if (can.name.Contains("CanSlow"))
				can.GetComponent<CanSlowBehavior>().SelfDestroy();
			else if (can.name.Contains("CanTime"))
				can.GetComponent<CanBehavior>().SelfDestroy();
			else if (can.name.Contains("CanX3"))
				can.GetComponent<CanX3Behavior>().SelfDestroy();
		}
	}
}
