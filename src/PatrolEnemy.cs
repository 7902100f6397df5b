/*
 * Walks a rigidbody back and forth between the x positions of the left and right markers, flipping
 * the sprite at each turn, and destroys its parent on touching a Death trigger.
 */
using UnityEngine;


public class PatrolEnemy : MonoBehaviour
{
	public Transform left;

	public Transform right;

	public float moveSpeed;

	private Rigidbody2D rbody;

	private SpriteRenderer srenderer;

	private bool movingRight;


	void Start()
	{
		//getting references
		rbody = GetComponent<Rigidbody2D>();
		srenderer = GetComponent<SpriteRenderer>();
	}


	void Update()
	{
		//walking left or right
		if (movingRight)
		{
			if (transform.position.x > right.position.x)
			{
				srenderer.flipX = false;
				movingRight = false;
			}
		}

		// This is not an else, so after turning at the right bound the left bound is checked in
		// the same frame. movingRight starts false, so the enemy first heads left.
		if (!movingRight)
		{
			if (transform.position.x < left.position.x)
			{
				srenderer.flipX = true;
				movingRight = true;
			}
		}

		if (movingRight)
		{
			rbody.velocity = new Vector3(moveSpeed, rbody.velocity.y, 0);
		}
		else
		{
			rbody.velocity = new Vector3(-moveSpeed, rbody.velocity.y, 0);
		}
	}


	void OnTriggerEnter2D(Collider2D other)
	{
		//destroy this on hitting death colliders
		if (other.tag == "Death")
		{
			// Destroying the parent also removes this object with it.
			Destroy(transform.parent.gameObject);
		}
	}
}
