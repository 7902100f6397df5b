/*
 * Drives one group member as a small state machine. Every frame it compares the distance to the
 * player against canSeePlayerRange and reports changes to its GroupEnemyAI, which in turn may set
 * actualState. Idle wanders along x around centralPoint. ClosingToTorget walks toward the player's
 * x and switches to Attacking inside attackingRange. Attacking harms the player once per
 * attackLength seconds while in range. Projectile hits reduce health, and touching the Water layer
 * kills the member through the group.
 */
using UnityEngine;

public class PersonInGroupAI : MonoBehaviour {
	public enum AI_State{Idle, ClosingToTorget,Attacking, Spoting};

	[SerializeField]
	public GroupEnemyAI groupEmenyAI;
	[SerializeField]
	private float speed=1;
	[SerializeField]
	public float canSeePlayerRange=10;
	[SerializeField]
	public float canNotSeePlayerRange=15;
	[SerializeField]
	public float attackingRange=1;
	[SerializeField]
	public int demagePerAttack=1;
	[SerializeField]
	public int health;
	[SerializeField]
	private float probabilityMove=0.03f;
	public float maxDistance=5;
	public int numberInGroup;

	private Transform player;
	public AI_State actualState;
	private float attackLength=1;
	[SerializeField]
	private float patrol_to;
	private bool moving;
	private bool canSeePlayer;
	[SerializeField]
	public Vector3 centralPoint;
	private float attackingTimer;

	// Use this for initialization
	void Start () {
		actualState=AI_State.Idle;
		player = GameObject.FindWithTag ("Player").transform;
		patrol_to = this.transform.position.x;
		moving = false;
	}
	
	// Update is called once per frame
	void Update () {
		float dist = Vector3.Distance (transform.position, player.position);
		if (dist < canSeePlayerRange) {
			// Reporting only on a change of sight keeps the group's counter balanced: one
			// CanSeePlayer for each later CanNotSeePlayer.
			if(!canSeePlayer){
				groupEmenyAI.CanSeePlayer();
				canSeePlayer=true;
			}
		}else{
			if(canSeePlayer){
				groupEmenyAI.CanNotSeePlayer();
				canSeePlayer=false;
			}
		}
		switch (actualState) {
		case AI_State.ClosingToTorget:
			ClosingToTorget_move ();
			if(dist < attackingRange)
			{
				actualState=AI_State.Attacking;
			}
			break;
		case AI_State.Idle:

			Idle_move();
			break;
		// Spoting does nothing here; the member stands still until the group changes its state.
		case AI_State.Spoting:
			break;
		case AI_State.Attacking:
			if(dist<attackingRange){
				Attacking();
			}else{
				// Clearing the timer makes a returning player wait a full attack period before the
				// next hit.
				attackingTimer=0;
				actualState=AI_State.ClosingToTorget;
			}
			break;
		}	
	
	}

	/// <summary>
	/// While moving, the member walks toward patrol_to and stops within 0.5 units of it. Otherwise,
	/// each frame has a probabilityMove chance to pick a new target.
	/// </summary>
	void Idle_move(){
		if (moving) {
			if(patrol_to-transform.position.x<0){
				transform.Translate(Vector3.left*speed*Time.deltaTime);
			}else{
				transform.Translate(Vector3.right*speed*Time.deltaTime);
			}
			if(Mathf.Abs(patrol_to-transform.position.x)<0.5){
				moving=false;
			}
		}else{
			if(Random.value<probabilityMove){
				moving=true;
				// The chance of stepping left grows with the distance right of centre. At 2.5
				// units right with maxDistance 5, the ratio is 0.5, and a uniform value in [-1, 1)
				// falls below it 75% of the time.
				if(Random.value*2-1 < (-centralPoint.x+transform.position.x)/maxDistance){
					// Steps are 1 to 3 units, and they are added to the previous target rather
					// than to the current position.
					patrol_to-=Random.value*2+1;
				
				}else{
					patrol_to+=Random.value*2+1;
					
				}
			}
		}
	}
	/// <summary>
	/// Only the player's x matters, so the member moves horizontally and never vertically.
	/// </summary>
	void ClosingToTorget_move(){
		if (player.position.x - transform.position.x < 0) {
						transform.Translate (Vector3.left * speed * Time.deltaTime);
				} else {
						transform.Translate (Vector3.right * speed * Time.deltaTime);
				}
	}

	void Attacking(){
		// With attackLength 1, the player is harmed on the first frame after more than one second
		// has built up in range.
		if (attackingTimer > attackLength) {
			attackingTimer=0;
			PlayerScript playerScript= player.gameObject.GetComponent<PlayerScript>();
			playerScript.HarmPlayer(demagePerAttack);
		}
		else{

						attackingTimer += Time.deltaTime;
			}
	}
	void OnTriggerEnter2D(Collider2D other) {
		if(other.tag=="Projectile")
		{
			
			health--;
			// The projectile is destroyed only on the killing hit; earlier hits leave it in place.
			if(health <= 0)
			{
				Destroy(other.gameObject);
				groupEmenyAI.KillThisEnemy(numberInGroup,0);
			}
		}
		// fell in water 
		if (other.gameObject.layer == LayerMask.NameToLayer("Water")) {
			// The small destruction delay leaves the object in place briefly after the water death
			// sound starts.
			AudioSource.PlayClipAtPoint(DeathManager.deathManager.waterDeathSound, Camera.main.transform.position);
			groupEmenyAI.KillThisEnemy(numberInGroup, 0.3f);
		}
	}
}
