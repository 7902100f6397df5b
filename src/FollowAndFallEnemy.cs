/*
 * Drives the enemy horizontally toward the player at moveSpeed while it is on screen, keeping
 * vertical velocity so gravity still acts. It removes itself on touching a Death trigger.
 */
using UnityEngine;


public class FollowAndFallEnemy : MonoBehaviour
{
	public float moveSpeed;

	private Transform player;

	private Rigidbody2D rbody;

	private bool canMove;


	void Start()
	{
		//getting references
		player = GameObject.FindWithTag("Player").transform;
		rbody = gameObject.GetComponent<Rigidbody2D>();
	}


	void Update()
	{
		if (canMove)
		{
			//constantly following player
			if (player.position.x >= transform.position.x)
			{
				rbody.velocity = new Vector3(moveSpeed, rbody.velocity.y, 0);
			}
			else
			{
				rbody.velocity = new Vector3(-moveSpeed, rbody.velocity.y, 0);
			}
		}
	}


	void OnBecameVisible()
	{
		// canMove starts false, so the enemy stays still until it is first rendered by a camera.
		canMove = true;
	}


	void OnBecameInvisible()
	{
		canMove = false;
	}


	void OnTriggerEnter2D(Collider2D other)
	{
		/* destroy this on hitting death colliders */
		if (other.tag == "Death")
		{
			Destroy(gameObject);
		}
	}
}
