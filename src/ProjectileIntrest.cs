using UnityEngine;


public class ProjectileIntrest : MonoBehaviour
{
	[SerializeField]
	public Vector2 from;

	[SerializeField]
	public Vector2 to;

	private EdgeCollider2D edgeCollider;


	void Start()
	{
		//getting reference + creating plane collider
		edgeCollider = gameObject.GetComponent<EdgeCollider2D>();
		// The edge endpoints are in the collider's local space and are set once at start.
		edgeCollider.points = new Vector2[2]{ from, to };
	}


	void OnTriggerEnter2D(Collider2D other)
	{
		//if target projectile encounter collider, call parent funktion remove tag from projectile
		if (other.tag == "Projectile")
		{
			transform.parent.gameObject.SendMessage("checkLight", other.gameObject.transform);
			// The tag is cleared so the same projectile triggers interest only once and is no
			// longer treated as a projectile elsewhere.
			other.tag = "Untagged";
		}
	}


	void OnTriggerStay2D(Collider2D other)
	{
		//moving up out of the ground
		if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
		{
			// Nudges the sensor up 0.02 per physics step while it overlaps Ground.
			gameObject.transform.position += new Vector3(0, 0.02f, 0);
		}
	}
}
