/*
 * Handles one plain can: it scores when a Player collider hits it or when another can's code calls
 * SelfDestroy, and it is removed without scoring once it falls below minY. Both SelfDestroy
 * overloads add PointValue to ScoreManager, raise the multiplier, spawn a glow for two seconds and
 * add one second to GameMaster.TimeGame, then destroy the can.
 */
using UnityEngine;

public class CanBehavior : MonoBehaviour {
	
	public float minY;
	
	public GameObject shineGlow;
	public TextMesh txtPoint;

	public int PointValue = 1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// A can lost below minY resets the multiplier instead of scoring.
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
				// Stop at the first Player contact so that one collision scores only once.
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
		Destroy(cloneGlow, 2);

		// Default cans (PointValue 1) show no text; a can given 5 shows "+5".
		if (PointValue > 1)
		{
			TextMesh cloneTxt = Instantiate(txtPoint, this.transform.position, new Quaternion(0, 0, 0, 0)) as TextMesh;
			cloneTxt.text = "+" + this.PointValue;
			Destroy(cloneTxt.gameObject, 2);
		}

		if (this.gameObject.name.Contains("CanTime"))
		{
			TextMesh cloneTxt = Instantiate(txtPoint, this.transform.position, new Quaternion(0, 0, 0, 0)) as TextMesh;
			cloneTxt.text = "+5sec";
			// A CanTime can adds 5 seconds here plus the 1 below, 6 seconds in all.
			GameMaster.TimeGame += 5;
			Destroy(cloneTxt.gameObject, 2);
		}

		GameMaster.TimeGame += 1;

		Destroy(this.gameObject);
	}

	public void SelfDestroy()
	{
		ScoreManager.AddScore(PointValue);
		ScoreManager.AddMulti();

		GameObject cloneGlow = Instantiate(shineGlow, this.transform.position, this.transform.rotation) as GameObject;
		Destroy(cloneGlow, 2);
		
		if (PointValue > 1)
		{
			TextMesh cloneTxt = Instantiate(txtPoint, this.transform.position, new Quaternion(0, 0, 0, 0)) as TextMesh;
			cloneTxt.text = "+" + this.PointValue;
			Destroy(cloneTxt.gameObject, 2);
		}
		
		if (this.gameObject.name.Contains("CanTime"))
		{
			TextMesh cloneTxt = Instantiate(txtPoint, this.transform.position, new Quaternion(0, 0, 0, 0)) as TextMesh;
			cloneTxt.text = "+5sec";
			GameMaster.TimeGame += 5;
			Destroy(cloneTxt.gameObject, 2);
		}
		
		GameMaster.TimeGame += 1;
		
		Destroy(this.gameObject);
	}
}
