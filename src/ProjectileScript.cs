/*
 * Moves a projectile along its local forward axis, reflects it off Shield objects and harms the
 * player when it is an enemy shot. Touching Ground starts FlashDestroy, which stops it, flashes
 * its light and fades it out before destruction. Leaving the view schedules a destruction ten
 * seconds later. The quiet flag decides whether OnDestroy plays the crash sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Jakmile objekt vyjede z kamery, je po deseti sekundách smazán.
/// </summary>

public class ProjectileScript : MonoBehaviour {

    [Tooltip("Zvuk při nárazu a zničení projektilu")]
    public AudioClip crashSound;

    bool move = true;
    public float speed;
    Light pointLight;
    bool glow = false;
    public bool enemyProjectile;
    public float flashLifetime = 5f;
    public int demage = 1;
    bool quiet = false;
    bool sceneQuitting = false;
    // Use this for initialization
    void Start () {
        // Child 1 must hold the Light, and child 0 the part removed in FlashDestroy.
        pointLight = gameObject.transform.GetChild(1).GetComponent<Light>();
	}

	// Update is called once per frame
	void Update () {
		if(move)
        {
            transform.Translate(Vector3.forward * speed * Time.deltaTime);
            // Mathf.Sign returns 1 for 0, so the light sits at x = 8 unless the rotation's
            // quaternion y is negative, then at −8.
            pointLight.transform.localPosition = new Vector3(8 * Mathf.Sign(transform.rotation.y), 0, 0);
        }
        else if (glow)
        {
            // Starting from the 8 set in FlashDestroy and losing 5 per second, the glow ends after
            // about 1.6 s.
            pointLight.intensity -= 5f * Time.deltaTime;
            if (pointLight.intensity <= 0)
                Destroy(gameObject);
        }
	}

    void OnBecameInvisible()
    {
        quiet = true;
        Invoke("DisappearDestroy", 10f);
    }

    void OnBecameVisible()
    {
        quiet = false;
        // CancelInvoke without a name cancels every pending Invoke on this component.
        this.CancelInvoke();
    }
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            StartCoroutine(FlashDestroy());
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            StartCoroutine(FlashDestroy());
        }
        if (other.gameObject.tag == ("Shield"))
        {
            // Negating speed reverses travel; a shield parented to the Player makes the shot
            // friendly, and any other shield makes it an enemy shot.
            speed = speed * -1;
            
            if(other.transform.parent != null && other.transform.parent.tag == "Player")
            {
                enemyProjectile = false;
            }
            else
            {
                enemyProjectile = true;
            }
            setCoulour(enemyProjectile);
        }
        if (other.gameObject.tag == "Player" && enemyProjectile == true)
        {
            PlayerScript Pscript = other.GetComponent<PlayerScript>();
            Pscript.HarmPlayer(demage);
            // quiet suppresses the crash sound in OnDestroy.
            quiet = true;
            Destroy(gameObject);
        }
    }
    public IEnumerator FlashDestroy()
    {
        // A second touch of the ground while the first flash runs starts nothing.
        if (!move)
        {
            yield break;
        }
        move = false;
        gameObject.tag = "Untagged";
        quiet = true;
        Destroy(gameObject.GetComponent<MeshRenderer>());
        AudioSource.PlayClipAtPoint(crashSound, Camera.main.transform.position, 0.1f);
        pointLight.intensity = 8f;
        yield return new WaitForSeconds(flashLifetime * 0.5f);
        Destroy(gameObject.transform.GetChild(0).gameObject);
        glow = true;
    }
    public void DisappearDestroy()
    {
        quiet = true;
        Destroy(gameObject);
    }
    void OnApplicationQuit()
    {
        sceneQuitting = true;
    }
    void OnDestroy()
    {
        if (!sceneQuitting && !quiet)
        {
            AudioSource.PlayClipAtPoint(crashSound, Camera.main.transform.position, 0.1f);
        }
    }

    public void setCoulour(bool isEnemy)
    {
        ParticleSystem particles = transform.GetComponentInChildren<ParticleSystem>();
        if (particles != null)
        {
            if (isEnemy)
            {
                particles.startColor = Color.red;
            }else
            {
                particles.startColor = new Color(161 / 255f, 205 / 255f, 247 / 255f);
            }
        }
    }
}
