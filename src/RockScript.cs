/*
 * Harms the player by doDemage when this rock collides with them while moving faster than
 * demageSpeed.
 */
using UnityEngine;

public class RockScript : MonoBehaviour {

	private Rigidbody2D rb;
	[SerializeField]
	private float demageSpeed;
	[SerializeField]
	private int doDemage;

	// Use this for initialization
	void Start () {

		rb = GetComponent<Rigidbody2D>();

	}

	void OnCollisionEnter2D(Collision2D other){
			
		if(other.gameObject.tag=="Player"){
			// Speed is read at the moment of contact, so a slow or resting rock does no harm.
			if(rb.velocity.magnitude>demageSpeed){
				PlayerScript myScript = other.gameObject.GetComponent<PlayerScript>();
				myScript.HarmPlayer(doDemage);
			}
		}
	}
}
