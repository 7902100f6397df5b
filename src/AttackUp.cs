using UnityEngine;


public class AttackUp : MonoBehaviour
{
	/// <summary>
	/// Radius of collider detecting player, spells and liquids
	/// </summary>
	public float radius = 2f;


	void Start()
	{
		//setting collider radius
		gameObject.GetComponent<CircleCollider2D>().radius = radius;
	}


	void OnTriggerEnter2D(Collider2D other)
	{
		//detecting player, spells and liquids
		if (other.tag == "Player")
		{
			// The player sends a new empty collider rather than the player's own, so the receiver
			// can tell it apart from a projectile hit.
			transform.parent.gameObject.SendMessage("AttackUp", new Collider2D());
		}

		if (other.tag == "Projectile")
		{
			transform.parent.gameObject.SendMessage("AttackUp", other);
		}

		if (other.gameObject.layer == LayerMask.NameToLayer("Water"))
		{
			// Entering water forwards Drown to the parent; with no such method, SendMessage logs
			// an error.
			transform.parent.gameObject.SendMessage("Drown");
		}
	}


	/// <summary>
	/// For debugging purposses, drawing detection sphere
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
