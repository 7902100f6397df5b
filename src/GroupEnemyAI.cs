/*
 * Spawns a group of enemies around this object's position, one every 0.1 seconds, and copies its
 * range settings into each member's PersonInGroupAI. Members report when they gain or lose sight
 * of the player through CanSeePlayer and CanNotSeePlayer, and the group keeps a count of them. The
 * first sighting sets every living member to Spoting and starts a timer. Once spotAttackDelay has
 * passed, Update sends them all to ClosingToTorget. When the count falls back to zero, StopChase
 * returns them to Idle and cancels the timer.
 */
using UnityEngine;
using System.Collections;

public class GroupEnemyAI : MonoBehaviour {

	[SerializeField]
	public int startNumberOfEnemies=10;
	[SerializeField]
	public GameObject enemyPrefab;
	
	[SerializeField]
	public float maxDistance;
	[SerializeField]
	public float canNotSeePlayerDistance;
	[SerializeField]
	public float canSeePlayerDistance;
	[SerializeField]
	public float attackingDistance;
	[SerializeField]
	private float spotAttackDelay;
	private float spotAttackTimer;

	private bool spotAttackTimerActive;
	public GameObject[] enemies;
	/// <summary>
	/// Parallel to enemies by index. KillThisEnemy clears an entry, so the broadcast loops skip
	/// members that have been destroyed.
	/// </summary>
	private bool[] enemieAlive;
	private int numberOfEnemies;
	/// <summary>
	/// Raised and lowered only by members on their own sight transitions, so it counts how many
	/// members currently see the player.
	/// </summary>
	private int numberOfEnemiesCanSeePlayer;

	// Use this for initialization
	void Start () {
		numberOfEnemiesCanSeePlayer = 0;
		numberOfEnemies = startNumberOfEnemies;
		enemies = new GameObject[numberOfEnemies];
		enemieAlive = new bool[numberOfEnemies];
		if (gameObject != null) {
						StartCoroutine (createEnemies (numberOfEnemies ,this));
				}
	}

	IEnumerator createEnemies(int enemiesNum,GroupEnemyAI thisScritp){
		for (int i = 0; i < enemiesNum; i++) {
			// The wait comes before each spawn, so the first enemy appears after 0.1 seconds and
			// the last after enemiesNum × 0.1 seconds.
			yield return new WaitForSeconds(0.1f);
			enemieAlive[i] = true;
			// The x offset is uniform in [-maxDistance, maxDistance). For example, a value of 0.25
			// with maxDistance 5 gives 0.25 × 10 − 5 = −2.5.
			enemies[i] = Instantiate(enemyPrefab, new Vector3(Random.value * maxDistance * 2 - maxDistance + this.transform.position.x,this.transform.position.y, this.transform.position.z), Quaternion.identity);
			PersonInGroupAI personAI = enemies[i].GetComponent<PersonInGroupAI>();
			personAI.groupEmenyAI = thisScritp;
			personAI.maxDistance = maxDistance;
			personAI.canSeePlayerRange = canSeePlayerDistance;
			personAI.canNotSeePlayerRange = canNotSeePlayerDistance;
			personAI.attackingRange = attackingDistance;
			// The spawner's position is stored as the centre that each member's idle patrol drifts
			// back toward.
			personAI.centralPoint = this.transform.position;
			personAI.health = 1;
			personAI.numberInGroup = i;
		}
	}


	// Update is called once per frame
	void Update () {
		if (spotAttackTimerActive) {
			// The timer must strictly exceed the delay, and it only advances while a sighting is
			// active.
			if(spotAttackDelay<spotAttackTimer){
				print("na neho");
				for(int i=0;i<numberOfEnemies;i++){
					if(enemieAlive[i] && enemies[i]!=null){
						enemies[i].GetComponent<PersonInGroupAI>().actualState=PersonInGroupAI.AI_State.ClosingToTorget;
					}
				}
				// Resetting here means the next sighting waits the full delay again before the
				// group closes in.
				spotAttackTimer=0;
				spotAttackTimerActive=false;
			}else{
				spotAttackTimer+=Time.deltaTime;
			}
		}
	}
	public void TellAboutEnemyToOthers(){
		print("tam je!!!!!!!!!!!");
		for (int i = 0; i < numberOfEnemies; i++) {
						if (enemieAlive [i] && enemies[i]!=null) {
								enemies [i].GetComponent<PersonInGroupAI> ().actualState = PersonInGroupAI.AI_State.Spoting;
						}
				}
		spotAttackTimerActive = true;
	}

	public void StopChase(){
		for (int i = 0; i < numberOfEnemies; i++) {
			if(enemieAlive[i]){
				enemies[i].GetComponent<PersonInGroupAI>().actualState=PersonInGroupAI.AI_State.Idle;
			}
		}
		spotAttackTimer=0;
		spotAttackTimerActive=false;
	}

	/// <summary>
	/// Each member passes its numberInGroup as the index. The time argument delays destruction, but
	/// the member is marked dead at once.
	/// </summary>
	public void KillThisEnemy(int numEmeny,float time){
		Destroy (enemies [numEmeny].gameObject,time);
		enemieAlive [numEmeny] = false;
	}

	/// <summary>
	/// Only the transition from zero sightings to one alerts the group, so further members spotting
	/// the player do not restart the timer.
	/// </summary>
	public void CanSeePlayer(){
		if (numberOfEnemiesCanSeePlayer == 0) {
			TellAboutEnemyToOthers();
		}
		numberOfEnemiesCanSeePlayer++;
	}
	/// <summary>
	/// Counts down to zero only if each member's calls are paired, which PersonInGroupAI ensures by
	/// reporting only on changes.
	/// </summary>
	public void CanNotSeePlayer(){
		numberOfEnemiesCanSeePlayer--;
		if (numberOfEnemiesCanSeePlayer == 0) {
			StopChase();		
		}
	}
}
