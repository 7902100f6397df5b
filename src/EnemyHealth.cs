/*
 * Counts projectile hits, destroying each projectile and removing the enemy once health reaches
 * zero or below.
 */
using UnityEngine;


public class EnemyHealth : MonoBehaviour
{
	[SerializeField]
	private int health;


	void OnTriggerEnter2D(Collider2D other)
	{
		/* destroying enemy after n shots */
		if (other.tag == "Projectile")
		{
			health --;
			Destroy(other.gameObject);
			if (health <= 0)
				Destroy(gameObject);
		}
	}
}
