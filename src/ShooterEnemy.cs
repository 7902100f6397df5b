/*
 * Shoots at the player while they are within attackingRange. Update switches from Idle to Fireing
 * when the player enters range and back when they leave, resetting the shot timer. While firing, a
 * shot goes out each time the timer passes atackingDelay. Each shot is a copy of a prefab loaded
 * from Resources, given this enemy's speed, marked as an enemy projectile, and aimed at a randomly
 * offset point around the player.
 */
using UnityEngine;

public class ShooterEnemy : MonoBehaviour {
	enum State {Fireing, Idle};
	
	private GameObject projectile;
	private Transform player;
	
	private State currentState;
	
	private float atackingTimer;

	[SerializeField]
	private float atackingDelay;
	[SerializeField]
	private float attackingRange;

	[SerializeField]
	private float projectileSpeed;

	// Use this for initialization
	void Start () {
		currentState = State.Idle;
		player = GameObject.FindGameObjectWithTag ("Player").transform;
		projectile = Resources.Load ("Prefabs/Projectile") as GameObject;
	}
	
	// Update is called once per frame
	void Update () {

		float distance = Vector3.Distance (transform.position, player.position);

		switch (currentState) {
		case State.Fireing:
			if(distance < attackingRange)
			{
				fireingAction();
			}
			else
			{
				atackingTimer = 0;
				currentState = State.Idle;
			}
			break;
		case State.Idle:
			if(distance >= attackingRange)
			{
				idleAction();
			}
			else
			{
				currentState = State.Fireing;
			}
			break;
		default:
			break;
		}
	
	}			

	void fireingAction()
	{
		// Since the timer starts at zero, the first shot comes only after a full delay in range.
		if (atackingDelay < atackingTimer) {
			atackingTimer = 0;
			fire ();
		} else {
			atackingTimer += Time.deltaTime;
		}
	}

	void fire(){
		
		GameObject bullet = Instantiate (projectile, transform.position, Quaternion.identity);
		ProjectileScript proj = bullet.GetComponent<ProjectileScript> ();
		if(proj == null)
		{
			proj = bullet.AddComponent<ProjectileScript>();
		}
		proj.speed = projectileSpeed;
		proj.enemyProjectile = true;
		proj.setCoulour(true);
		// Each offset is Random.value × 3 − 1.5, in [-1.5, 1.5]; a value of 0.2 gives 0.6 − 1.5 =
		// −0.9.
		float randomX = Random.value * 3;
		float randomy = Random.value * 3;
		randomX -= 1.5f;
		randomy -= 1.5f;
		// Keeping the bullet's own z puts the aim point in its plane, so only the x and y jitter
		// changes its heading.
		bullet.transform.LookAt (new Vector3 (player.position.x+randomX, player.position.y+randomy, bullet.transform.position.z));
	}
	void idleAction(){

	}

}
