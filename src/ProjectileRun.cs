using UnityEngine;


public class ProjectileRun : MonoBehaviour
{
	public Vector2 from;

	public Vector2 to;

	private EdgeCollider2D edgeCollider;


	void Start()
	{
		//getting references
		edgeCollider = gameObject.GetComponent<EdgeCollider2D>();
		// Edge points are local to this object and match the gizmo drawn from the transform
		// position.
		edgeCollider.points = new Vector2[2]{ from, to };
	}




	void OnTriggerEnter2D (Collider2D other)
	{
		//projectile detected, parent runs and tag is removed from projectile
		if (other.tag == "Projectile")
		{
			transform.parent.gameObject.SendMessage("Run");
			// Untagging stops repeat Run calls and other projectile handlers for this shot.
			other.tag = "Untagged";
		}
	}


	void OnTriggerStay2D(Collider2D other)
	{
		//moving up out of the ground
		if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
		{
			// Lifts the sensor by 0.02 per physics step until it no longer overlaps Ground.
			gameObject.transform.position += new Vector3(0, 0.02f, 0);
		}
	}


	/// <summary>
	/// For debugging purposses, drawing detection line
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.magenta;
		Gizmos.DrawLine((Vector2)transform.position + from, (Vector2)transform.position + to);
	}
}
