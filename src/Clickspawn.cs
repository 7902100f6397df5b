/*
 * Each left-click spawns a randomly widened Brick at the cursor, gives it a mass based on its
 * area, and destroys it 1.4 seconds later.
 */
using UnityEngine;

public class Clickspawn : MonoBehaviour {

	public GameObject Brick;
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			// The added z of 10 places the spawn point 10 units in front of the camera rather than
			// on its near plane.
			GameObject brick = Instantiate (Brick, Camera.main.ScreenToWorldPoint (Input.mousePosition + new Vector3 (0, 0, 10)), Brick.transform.rotation);
			
			brick.transform.Rotate (0f, 0f, Random.Range (0, 0));
			brick.transform.localScale = new Vector3 (Random.Range (1f, 2f), .6f, 1)*0.4f;
			// Mass is five times the scaled area: a width factor of 1.5 gives 0.6 × 0.24 × 5 =
			// 0.72.
			brick.GetComponent<Rigidbody2D>().mass = brick.transform.localScale.x*brick.transform.localScale.y*5;
			Destroy (brick, 1.4f);
		}
	}
}
