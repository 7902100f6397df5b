/*
 * A boss that picks a behaviour each frame from its distance to the player: nothing when far,
 * timed shots in a middle band, and ground-pulse stomps when close. Player projectiles that touch
 * it are absorbed, and each one grows it a little. Reaching buletsToExplode spawns a glowing orb
 * and destroys the boss. While shooting it sometimes sheds absorbed bullets, either one at a time
 * by shrinking or in bursts fired by a coroutine. The player and prefabs are looked up once in
 * Start, so a Player-tagged object and the named Resources prefabs must exist by then.
 */
using UnityEngine;
using System.Collections;


public class BigBoss : MonoBehaviour
{
	private enum States
	{
		Idle, Shoting, Stomping
	}

	[SerializeField]
	private States state = States.Idle;


	[SerializeField]
	private float distanceShoting;

	[SerializeField]
	private float distanceStomping;

	[SerializeField]
	private float shotingSpeed;

	private float shotingTimer;

	[SerializeField]
	private float stompingSpeed;

	private float stompTimer;

	private Transform player;

	[SerializeField]
	private int buletsToExplode;

	private int buletsAbsorbed;

	private Vector3 startBaseScale;

	private GameObject bigBossDestructionEffect;

	private GameObject smoke;

	private GameObject projectile;

	[SerializeField]
	private float projectileSpeed;

	private Animator animator;

	private GameObject glowingOrb;

	private Vector3 glowingOrbPosition;


	void Start()
	{
		//getting references
		player = GameObject.FindGameObjectWithTag("Player").transform;
		state = States.Idle;
		buletsAbsorbed = 0;
		startBaseScale = transform.localScale;
		bigBossDestructionEffect = Resources.Load("Prefabs/BigBossDestruction") as GameObject;
		smoke = Resources.Load("Prefabs/SmokeAfterStomp") as GameObject;
		projectile = Resources.Load("Prefabs/Projectile") as GameObject;
		glowingOrb =  Resources.Load("Prefabs/Glowing orb") as GameObject;
		animator = gameObject.GetComponent<Animator>();
		glowingOrbPosition = transform.FindChild("Glowing orb position").position;
	}


	void Update()
	{
		//state machine
		float distance = Vector3.Distance(transform.position, player.position); //getting distance from player
		// The same three distance bands decide every state: above distanceShoting is Idle, below
		// distanceStomping is Stomping, and anything between is Shoting, which assumes
		// distanceStomping is the smaller value. A frame that changes state only resets that
		// state's timer, so its action first runs the next frame. Example: with 8 and 3, a player
		// 5 away switches an idle boss to Shoting.
		switch (state)
		{
			case States.Idle:
				if (distance > distanceShoting)
				{
					idle();
				}
				else if (distance < distanceStomping)
				{
					state = States.Stomping;
					stompTimer = 0.0f;
				}
				else
				{
					state = States.Shoting;
					shotingTimer = 0.0f;
				}
				break;

			case States.Shoting:
				if (distance > distanceShoting)
				{
					state = States.Idle;
				}
				else if (distance < distanceStomping)
				{
					state = States.Stomping;
					stompTimer = 0.0f;
				}
				else
				{
					shoting();
				}
				break;

			case States.Stomping:
				if (distance > distanceShoting)
				{
					state = States.Idle;
				}
				else if (distance < distanceStomping)
				{
					stomping();
				}
				else
				{
					state = States.Shoting;
					shotingTimer = 0.0f;
				}
				break;
		}
	}


	public void idle()
	{
		//nic se nestane
	}


	public void shoting()
	{
		//shooting bulets with some chance to realising all or some of bulets absorbed
		if (shotingTimer < shotingSpeed)
		{
			shotingTimer += Time.deltaTime;
		}
		else
		{
			// The int Random.Range excludes its upper bound, so 0 to 8 gives a one in nine chance
			// of a burst release. Otherwise there is a one in three chance to drop one absorbed
			// bullet before the single shot.
			int chance = Random.Range(0, 9);
			if (chance == 0)
			{
				relesingBulets();
			}
			else
			{
				chance = Random.Range(0, 3);
				if (chance == 0)
				{
					if (buletsAbsorbed > 0)
					{
						buletsAbsorbed --;
						// Each absorbed bullet adds 0.05 to every axis of the starting scale; with
						// a base of 1 and 4 bullets the scale is 1.2.
						transform.localScale = new Vector3(startBaseScale.x + 0.05f * buletsAbsorbed, startBaseScale.y + 0.05f * buletsAbsorbed, startBaseScale.z + 0.05f * buletsAbsorbed);
					}
				}
				createShot();
			}
			shotingTimer = 0.0f;
		}
	}


	public void stomping()
	{
		//executing stomping in some period of time
		if (stompTimer < stompingSpeed)
		{
			stompTimer += Time.deltaTime;
		}
		else
		{
			stomp();
			stompTimer = 0.0f;
		}
	}


	public void relesingBulets()
	{
		/* realising some bulets asyncroniosly */
		int numberReleased = Mathf.Min(Random.Range(1, buletsAbsorbed / 2), Mathf.Max(buletsAbsorbed, 0));
		// The count is drawn from 1 up to half the stock and never exceeds the stock: 10 absorbed
		// gives 1 to 4, 3 absorbed gives 1 because an empty int range returns its minimum, and 0
		// absorbed gives 0.
		buletsAbsorbed -= numberReleased;
		StartCoroutine(createShots(numberReleased));
		transform.localScale = new Vector3(startBaseScale.x + 0.05f * buletsAbsorbed, startBaseScale.y + 0.05f * buletsAbsorbed, startBaseScale.z + 0.05f * buletsAbsorbed);
	}


	void OnTriggerEnter2D(Collider2D other)
	{
		/* absorbing bulets only if they come from player and exploding when collected given number of bulets */
		if (other.gameObject.tag == "Projectile")
		{
			ProjectileScript projectileScript = other.gameObject.GetComponent<ProjectileScript>();
			// Only player shots are absorbed; createShot marks the boss's own shots as
			// enemyProjectile, so they pass through without growing it.
			if (!projectileScript.enemyProjectile)
			{
				Destroy(other.gameObject);
				buletsAbsorbed ++;
				if (buletsAbsorbed < buletsToExplode)
				{
					transform.localScale = new Vector3(startBaseScale.x + 0.05f * buletsAbsorbed, startBaseScale.y + 0.05f * buletsAbsorbed, startBaseScale.z + 0.05f * buletsAbsorbed);
				}
				else
				{
					explode();
				}
			}
		}
	}


	private void explode()
	{
		/* Called when boss is beaten. */
	
		
		GameObject orbInstance = Instantiate(glowingOrb, transform.position, Quaternion.identity);
		orbInstance.GetComponent<GlowingOrb>().SetShapeIndex(2);
		// The orb is sent to the child's position cached in Start, not to where that child is now.
		orbInstance.SendMessage("SetTarget", glowingOrbPosition);
		
		// When the destruction prefab is loaded, the boss is destroyed at once below; otherwise
		// removal waits for the length of the animator's current state.
		Destroy(gameObject, animator.GetCurrentAnimatorStateInfo(0).length);

		//animation
		if (bigBossDestructionEffect != null)
		{
			GameObject instance = Instantiate(bigBossDestructionEffect, transform.position, transform.rotation);
			Destroy(instance, 2.0f);
			Destroy(gameObject);
		}
	}


	IEnumerator createShots(int numberReleased)
	{
		/* realising some bulets asyncroniosly */
		for (int i = 0; i < numberReleased; i++)
		{
			createShot();
			float randomWait = Random.value * 0.1f;
			yield return new WaitForSeconds(randomWait);
		}
	}


	private void stomp()
	{
		/* stomping player asynchronously */
		StartCoroutine(stompPlayer(transform.position, transform.rotation));
	}


	private void createShot()
	{
		/* instancing shot, and setting it to target the player */
		GameObject instance = Instantiate(projectile, transform.position, Quaternion.identity);
		ProjectileScript script = instance.GetComponent<ProjectileScript>();
		if (script == null)
			script = instance.AddComponent<ProjectileScript>();
		script.speed = projectileSpeed;
		script.enemyProjectile = true;
		script.setCoulour(true);
		
		//setting direction
		float random1 = Random.value * 2;
		float random2 = Random.value * 2;
		random1 --;
		random2 --;
		// The aim point is the player offset by up to one unit on x and y, since each random value
		// is mapped from 0..2 to -1..1, with z kept at the shot's own z.
		instance.transform.LookAt(new Vector3(player.position.x + random1, player.position.y + random2, instance.transform.position.z));
	}


	IEnumerator stompPlayer(Vector3 position, Quaternion rotation)
	{
		/* creating 4 "pulses" on left and right of boss with some delay between them */
		/* damaging player with pulses */
		yield return new WaitForSeconds(0.1f);
		// Pulses use the position passed in at stomp time, so they stay put if the boss moves.
		// After a 0.1 s delay, four pulses 0.3 s apart place 1 by 1 boxes at 1 to 4 units to
		// either side and one unit below, each doing 2 damage to the player.
		for (int i = 1; i < 5; i++)
		{
			Collider2D[] collidersRight = Physics2D.OverlapBoxAll(new Vector2(position.x + i * 1, position.y - 1), new Vector2(1, 1), 0);
			Collider2D[] collidersLeft = Physics2D.OverlapBoxAll(new Vector2(position.x - i * 1, position.y - 1), new Vector2(1, 1), 0);
			if (smoke != null)
			{
				GameObject instanceRight = Instantiate(smoke, new Vector3(position.x + i * 1, position.y - 1, position.z), rotation);
				instanceRight.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
				Destroy(instanceRight.gameObject, 1.5f);
				GameObject instanceLeft = Instantiate(smoke, new Vector3(position.x - i * 1, position.y - 1, position.z), rotation);
				instanceLeft.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
				Destroy(instanceLeft.gameObject, 1.5f);
			}
			for (int j = 0; j < collidersRight.Length; j++)
			{
				if (collidersRight[j].gameObject.tag == "Player")
				{
					PlayerScript playerScript = collidersRight[j].GetComponent<PlayerScript>();
					playerScript.HarmPlayer(2);
				}
			}
			for (int j = 0; j < collidersLeft.Length; j++)
			{
				if (collidersLeft[j].gameObject.tag == "Player")
				{
					PlayerScript playerScript = collidersLeft[j].GetComponent<PlayerScript>();
					playerScript.HarmPlayer(2);
				}
			}
			yield return new WaitForSeconds(0.3f);
		}
	}
}
