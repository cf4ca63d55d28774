/*
 * Keeps one ball ready at the base while playing and turns a touch gesture into a throw. A touch
 * that begins in the bottom screen zone arms the throw and slides the ball sideways under the
 * finger. Releasing above that zone throws the ball toward the release point, faster for shorter
 * holds. A new ball is spawned straight away. Input is ignored while Time.timeScale is zero.
 */
using UnityEngine;

public class Throw : MonoBehaviour {

    public float mouseSpeed = 30.0f;
	public Object ball;
	public GameObject theBase;
	public float distance;

	/// <summary>
	/// Both planes face the camera along -z: basePlane at z 0 is the throw target, and frontPlane
	/// at z -20 is for dragging.
	/// </summary>
	private Plane basePlane = new Plane(-Vector3.forward, new Vector3(0,0,0));
	private Plane frontPlane = new Plane(-Vector3.forward, new Vector3(0,0,-20));
	private float lastThrow = -1;
	/// <summary>
	/// G serves both as the downward acceleration in the aim formula and as the slowest throw
	/// speed.
	/// </summary>
	private const float G = 20;
	private float DropDistance = 5;
	private const float throwPeriod = 0.000001f;
	private bool touched;
	float time_click;
	private int baseThrowY;
	
	GameObject curBall;

	// Use this for initialization
	void Start ()
	{
		// Screen y grows upward, so this marks the bottom 7/32 of the screen, for example 224
		// pixels on a 1024-pixel screen.
		baseThrowY = Screen.height * 7 / 32;
		curBall = null;
		touched = false;
	}

	// Update is called once per frame
	void Update ()
	{
		if (GameMaster.isPlaying) {
			if (Time.timeScale == 0.0f)
				return;
			if (curBall == null) {
				newBall ();
			}
			if (Input.touches.Length > 0) {
				Touch theTouch = Input.touches[0];
				if (theTouch.phase == TouchPhase.Began) {
					float touch_x = theTouch.position.x;
					float touch_y = theTouch.position.y;
					// Only touches in the zone arm a throw; the ball takes the hit point's x,
					// keeps y and z, and stops moving.
					if (touch_y <= baseThrowY) {
						time_click = Time.time;
						touched = true;
						Ray ray = camera.ScreenPointToRay (new Vector3 (touch_x, touch_y, 0));
						float rayDistance = 0;
						if (frontPlane.Raycast (ray, out rayDistance)) {
							Vector3 touchPoint = ray.GetPoint (rayDistance);
							curBall.transform.position = new Vector3 (touchPoint.x, curBall.transform.position.y, curBall.transform.position.z);
							curBall.rigidbody.velocity = new Vector3 (0, 0, 0);
						}
					}
				} else if (touched && theTouch.phase == TouchPhase.Moved) {
					float touch_x = theTouch.position.x;
					float touch_y = theTouch.position.y;
					if (touch_y <= baseThrowY) {
						// Each in-zone move restarts the hold timer, so the throw speed depends on
						// the time since the last drag.
						time_click = Time.time;
						Ray ray = camera.ScreenPointToRay (new Vector3 (touch_x, touch_y, 0));
						float rayDistance = 0;
						if (frontPlane.Raycast (ray, out rayDistance)) {
							Vector3 touchPoint = ray.GetPoint (rayDistance);
							curBall.transform.position = new Vector3 (touchPoint.x, curBall.transform.position.y, curBall.transform.position.z);
							curBall.rigidbody.velocity = new Vector3 (0, 0, 0);
						}
					}
				} else if (touched && theTouch.phase == TouchPhase.Ended) {
					if (Time.time - lastThrow > throwPeriod) {
						float touch_x = theTouch.position.x;
						float touch_y = theTouch.position.y;
						// A release inside the zone clears touched without throwing.
						if (touch_y > baseThrowY) {
							Ray ray = camera.ScreenPointToRay (new Vector3 (touch_x, touch_y, 0));
							float rayDistance = 0;
							float clickDuration = Time.time - time_click;
							float throwSpeed = 0;
							// Under 0.25 s gives 70, over 1 s gives G, and between them the speed
							// is interpolated: 0.625 s gives t 0.5 and a speed of 45.
							if (clickDuration < 0.25f) {
								throwSpeed = 70f;
							} else if(clickDuration > 1.0f) {
								throwSpeed = G;
							} else {
								throwSpeed = Mathf.Lerp(70f, G, (clickDuration - 0.25f) / 0.75f);
							}
							if (basePlane.Raycast (ray, out rayDistance)) {
								Vector3 pointThrow = ray.GetPoint (rayDistance);
								// With distance 40 and speed 20, the flight lasts 2 s. vy adds
								// G·t/2 so the ball reaches the target height despite falling, and
								// the +1 matches the spawn height above the base.
								float flightTime = this.distance / throwSpeed;
								float vx = (pointThrow.x - curBall.transform.position.x) / flightTime;
								float vy = (pointThrow.y - (curBall.transform.position.y + 1)) / flightTime + G * flightTime / 2;
								curBall.rigidbody.drag = 0.0f;
								curBall.rigidbody.velocity = new Vector3(vx, vy, throwSpeed);
								curBall = null;
								newBall ();
							}
							// Set even when the ray misses basePlane.
							lastThrow = Time.time;
						}
						touched = false;
					}
				}
			}
        } else {
			// clean ball
			if(curBall != null)
            	curBall = null;
        }
	}
	
	void newBall() {
		// Spawns DropDistance left of the base and pushes it right; under OnSlow, read from the
		// object named _GM, the push is doubled but damped by drag.
		if(GameObject.Find ("_GM").GetComponent<GameMaster>().OnSlow) {
			curBall = Instantiate (ball, theBase.transform.position + new Vector3(-DropDistance, 1, 0), theBase.transform.rotation) as GameObject;
			curBall.rigidbody.drag = 4.0f;
			curBall.rigidbody.velocity = new Vector3(24,0,0);
		} else {
			curBall = Instantiate (ball, theBase.transform.position + new Vector3(-DropDistance, 1, 0), theBase.transform.rotation) as GameObject;
			curBall.rigidbody.velocity = new Vector3(12,0,0);
		}
	}
}
