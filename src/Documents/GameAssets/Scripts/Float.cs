/*
 * Bobs the object between its start height and 0.8 above it while it spins at 200 degrees per
 * second. Each leg lerps from the current height by a counter that grows with speed. Speed rises
 * while the counter is under 0.2 and falls after 0.8.
 */
using UnityEngine;

[System.Serializable]
public class Float : MonoBehaviour
{
	private Vector3 basePos;
	private int dir = 1;
	public float startSpeed = 2;
	public float maxSpeed = 20;
	public float minSpeed = 0.5f;
	public float acceleration = 0.01f;
	private float speed;
	private float counter;
	private float bounceDelay;

	public virtual void Start () {
		basePos = transform.position;
		speed = startSpeed;
		// A random wait of 0 to 1 second staggers objects that start together.
		bounceDelay = UnityEngine.Random.Range(0f,1f);
	}
	
	public virtual void Update () {
		var newY = 0f;
		if (bounceDelay <= 0) {
			counter += Time.deltaTime * speed;
		} else {
			bounceDelay -= Time.deltaTime;
		}
		if (counter < 0.2f) {
			// Changed per frame, not per second, so frame rate sets how fast it ramps, clamped to
			// minSpeed and maxSpeed.
			speed += acceleration;
			speed = Mathf.Min(maxSpeed, speed);
		}
		else if (counter > 0.8f) {
			speed -= acceleration;
			speed = Mathf.Max(minSpeed, speed);
		}
		if (dir == 1) {
			newY = Mathf.Lerp(transform.position.y, basePos.y+0.8f, counter);
		} else {
			newY = Mathf.Lerp(transform.position.y, basePos.y, counter);
		}
		transform.position = new Vector3(basePos.x, newY, basePos.z);
		if (dir == 1) {
			// A leg ends 0.01 short of its target because the lerp only nears it. The counter and
			// speed then reset.
			if (transform.position.y > basePos.y+0.79f) {
				dir = 0;
				counter = 0;
				speed = startSpeed;
			}
		}
		if (dir == 0) {
			if (transform.position.y < basePos.y+0.01f) {
				dir = 1;
				counter = 0;
				speed = startSpeed;
			}
		}
		transform.Rotate(Vector3.up * Time.deltaTime * 200);
	}
}
