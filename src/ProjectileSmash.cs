using UnityEngine;


public class ProjectileSmash : MonoBehaviour
{
	/// <summary>
	/// Radious of collider, detecting projectiles
	/// </summary>
	public float radius = 1f;


	void Start()
	{
		//setting collider radius
		gameObject.GetComponent<CircleCollider2D>().radius = radius;
	}


	void OnTriggerEnter2D(Collider2D other)
	{
		//if target encounters spell, call parent function for smashing a projectile
		if (other.tag == "Projectile")
		{
			// The collider itself is passed, and the parent must define ProjectileSmash or
			// SendMessage logs an error.
			transform.parent.gameObject.SendMessage("ProjectileSmash", other);
		}
	}


	/// <summary>
	/// For debugging purposses, drawing detection sphere
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.gray;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
