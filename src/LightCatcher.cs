/*
 * An enemy that idles until the player nears and is lured by projectiles. A checkLight message
 * sends it toward where the projectile was, and after interestTime it walks back to its start and
 * idles again. Update measures horizontal and vertical distance to the player, may raise Idle to
 * Alert, then runs the current state's method. Water drowns it, spawning a glowing orb before
 * removal, and a solid collision with the player kills the player.
 */
using UnityEngine;


public class LightCatcher : MonoBehaviour
{
	public float distanceToAlert = 7f;

	public float distanceToAttack = 3.5f;

	private const float alertTimer = 10f;

	private enum States
	{
		Idle,
		Alert,
		CheckLight,
		Drown,
		Return,
		goForward,
		interest
	}

	private States state;

	private GameObject player;

	private GameObject glowingOrb;

	private float distanceX;

	private float distanceY;

	private Vector3 glowingOrbPosition;

	public AudioClip alertSound;
	public AudioClip attackSound;
	public AudioClip drowningSound;

	/* intrests about light*/
	[SerializeField]
	public float interestTime;

	/// <summary>
	/// Starts at zero and is only lowered by frame time, so the below-zero condition for alerting
	/// holds from the first frame.
	/// </summary>
	private float alertTimeLeft;

	private float interestTimer;

	private Animator animator;

	private Rigidbody2D rbody;

	private HarmPlayer harmful;

	public Vector3 mainInterest;

	private Vector3 objectToGoTo;

	private Vector3 startPosition;

	private bool foundInteresObject;

	/* Colliders detecting spells and player */
	private System.Collections.Generic.List<Collider2D> projectilesToCheck = new System.Collections.Generic.List<Collider2D>();


	void Start()
	{
		//getting references
		state = States.Idle;
		startPosition = transform.position;
		interestTimer = 0.0f;
		player = GameObject.FindGameObjectWithTag("Player");
		glowingOrb = Resources.Load("Prefabs/Glowing orb") as GameObject;
		animator = gameObject.GetComponent<Animator>();
		rbody = gameObject.GetComponent<Rigidbody2D>();
		harmful = gameObject.GetComponent<HarmPlayer>();
		harmful.enabled = false;
		glowingOrbPosition = transform.FindChild("Glowing orb position").position;
	}


	void Update()
	{
		//algorithms for calculating distance from player
		distanceX = Mathf.Abs((this.gameObject.transform.position - player.transform.position).x);
		distanceY = Mathf.Abs((this.gameObject.transform.position - player.transform.position).y);

		float multiplier = 1.0f;
		// With the light on, the alert range grows by half, from 7 to 10.5 with the defaults;
		// attack range is unchanged.
		if (BaseCharacterAbilities.lightOn)
			multiplier = 1.5f;

		alertTimeLeft -= Time.deltaTime;

		//changing states
		if (state == States.Idle)
		{
			//alerting only when player is not within attack distance
			if (distanceX <= distanceToAttack && distanceY < 3)
			{
			}
			else if (distanceX <= (distanceToAlert * multiplier) && distanceY < 3 && alertTimeLeft < 0.0f)
			{
				// Idle becomes Alert only outside attack range but inside alert range, within 3
				// units vertically. With the defaults and the light off, 5 units away alerts the
				// enemy, while 2 units away keeps it Idle.
				state = States.Alert;
			}
		}


		//state machine calling corresponding method
		switch (state)
		{
			case States.Idle:
				Idle();
				break;

			case States.Alert:
				Alert();
				break;

			case States.goForward:
				goForward();
				break;

			case States.Return:
				returnFunction();
				break;

			case States.Drown:
				Drown();
				break;
		}
	}


	private void Idle()
	{
		animator.Play("LightCatcher_idle");
	}


	private void Alert()
	{
		animator.Play("LightCatcher_alert");
	}


	private void Drown()
	{
		// This guard stops a second water contact from replaying the sound and spawning another
		// orb.
		if (state == States.Drown)
			return;
		state = States.Drown;
		
		AudioSource.PlayClipAtPoint(drowningSound, Camera.main.transform.position);
		animator.Play("LightCatcher_runForward");
		GameObject orbInstance = Instantiate(glowingOrb, transform.position, Quaternion.identity);
		orbInstance.GetComponent<GlowingOrb>().SetShapeIndex(3);
		orbInstance.SendMessage("SetTarget", glowingOrbPosition);
		
		Destroy(gameObject, animator.GetCurrentAnimatorStateInfo(0).length);
	}


	private void goForward()
	{
		/* main intert was light, first need to reach where light was */
		float distance = Vector3.Distance(objectToGoTo, transform.position);	
		// Only the sign of dirX is used, so speed does not depend on distance. Within 1.2 units it
		// stops and plays idle once, tracked by foundInteresObject.
		float dirX = objectToGoTo.x - transform.position.x;

		//when not reached, walk that way
		if (distance < 1.2f)
		{
			//waiting and looking where light was
			if (!foundInteresObject)
			{
				animator.Play("LightCatcher_idle");
				foundInteresObject = true;
			}
		}
		else
		{
			// Moves by transform rather than the rigidbody: 0.4 units per second toward the target
			// and 0.1 upward.
			transform.position += new Vector3(Mathf.Sign(dirX) * 0.4f * Time.deltaTime, 0.1f * Time.deltaTime, 0);
		}

		// The timer runs whether or not the target was reached, so after interestTime seconds it
		// always turns back.
		if (interestTimer < interestTime)
		{
			interestTimer += Time.deltaTime;
		}
		else
		{
			state = States.Return;
			animator.Play("LightCatcher_runBack");
		}
	}


	public void moveForward()
	{
		//allow walking infront
		rbody.velocity = Vector2.right * 0.5f;
	}


	public void moveBack()
	{
		//allow walking to start position
		rbody.velocity = Vector2.left * 5;
	}


	private void checkLight(Transform to)
	{
		//method of intrest when it encounter spell
		foundInteresObject = false;
		// Copies the projectile's position now, so later projectile movement does not shift the
		// target; a new projectile restarts the interest timer.
		this.objectToGoTo = to.position;
		state = States.goForward;
		interestTimer = 0.0f;
		animator.Play("LightCatcher_goForward");
	}


	private void returnFunction()
	{
		//go back to start position
		float distance = Vector3.Distance(startPosition, transform.position);

		if (distance > 0.2f)
		{
			transform.position += new Vector3(Mathf.Sign(startPosition.x - transform.position.x) * 0.4f * Time.deltaTime, 0, 0);
		}
		else
		{
			state = States.Idle;
		}
	}


	void OnCollisionEnter2D(Collision2D other)
	{
		//player dies on collision
		if(other.gameObject.tag == "Player")
		{
			// Any non-trigger collision with the player calls DeathManager's Die with an empty
			// string.
			DeathManager.deathManager.Die(string.Empty);
		}
	}


	void OnTriggerEnter2D(Collider2D other)
	{
		//drown on entering the water
		if (other.gameObject.layer == LayerMask.NameToLayer("Water"))
		{
			Drown();
		}
	}
}
