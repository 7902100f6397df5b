using UnityEngine;

public class Clickspawn : MonoBehaviour {

	public GameObject Brick;
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			// A z of 10 sets how deep the click point is projected from the screen into the world.
			GameObject fabbrik = Instantiate (Brick, Camera.main.ScreenToWorldPoint (Input.mousePosition + new Vector3 (0, 0, 10)), Brick.transform.rotation);
			
			fabbrik.transform.Rotate (0f, 0f, Random.Range (0, 0));
			// Width varies from 0.4 to 0.8 and height is 0.24; mass is area times 5, so 0.48 to
			// 0.96.
			fabbrik.transform.localScale = new Vector3 (Random.Range (1f, 2f), .6f, 1)*0.4f;
			fabbrik.GetComponent<Rigidbody2D>().mass = fabbrik.transform.localScale.x*fabbrik.transform.localScale.y*5;
			// Bricks last 1.4 seconds.
			Destroy (fabbrik, 1.4f);
		}
	}
}
