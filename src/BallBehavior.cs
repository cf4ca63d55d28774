using UnityEngine;

public class BallBehavior : MonoBehaviour {
	
	public float minY;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Falling below minY only removes the ball; unlike cans, it doesn't reset the multiplier.
		if (this.transform.position.y < minY)
			Destroy(this.gameObject);
	}
}
