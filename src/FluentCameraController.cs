using System.Collections.Generic;
using UnityEngine;

public class FluentCameraController : MonoBehaviour
{
    [Tooltip("Cíl, který kamera sleduje")]
    public Transform target; //Cíl, který kamera sleduje
    float xDifference; //xový rozdíl
    float yDifference; //yový rozdíl
    DeathManager deathCollider;
    [Tooltip("Doba přechodu kamery k nové pozici")]
    public float transitionDuration = 1.5f;

    [Tooltip("Vzdálenost, od které se kamera už začne hýbat")]
    public float movementTreshold = 3f;

    float zoomInSize = 4f;
    float zoomOutSize = 6f;
    List<Coroutine> runningTransitionCoroutines = new List<Coroutine>();
    private void Start()
    {
        //If the camera doesnt have its target, find it manually and make it center on them
        if (target == null)
        {
            target = GameObject.FindGameObjectWithTag("Player").transform;
            // Snaps straight onto the player instead of gliding in from the scene's start
            // position.
            SwapTo(target.position);
        }

        //Only main camera has this child, it is referenced here
        deathCollider = transform.GetComponentInChildren<DeathManager>();
        if (deathCollider == null)
        {
            Debug.LogWarning("Main camera hasn't got a death collider as a child.");
        }

        //Start tracking the player from zoomOutSize
        StartCoroutine(CameraZoom(zoomOutSize));
    }
    private void LateUpdate() // Po každém updatu
    {
        xDifference = Mathf.Abs(target.transform.position.x - gameObject.transform.position.x); //Výpočet rozdílu
        yDifference = Mathf.Abs(target.transform.position.y - gameObject.transform.position.y); //Výpočet rozdílu
        if (xDifference >= movementTreshold || yDifference >= movementTreshold) //Pokud je rozdíl větší než (-3;3)
        {
            // A new Transition starts on every frame the offset stays over the threshold and
            // replaces the ones recorded here, which SwapTo stops too.
            runningTransitionCoroutines.ForEach(StopCoroutine);
            runningTransitionCoroutines.Clear();
            runningTransitionCoroutines.Add(StartCoroutine(Transition())); //Přechod na novou pozici
        }
        
        if (Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            StartCoroutine(CameraZoom(zoomInSize));
        }
        else if (Input.GetKeyDown(KeyCode.KeypadMinus))
        {
            StartCoroutine(CameraZoom(zoomOutSize));
        }
    }
    System.Collections.IEnumerator Transition()
    {
        float t = 0f;
        Vector3 startingPos = new Vector3(transform.position.x, transform.position.y, -10);
        while (t < 1.0f)
        {
            // t reaches 1 after transitionDuration seconds at normal time scale, so the default
            // 1.5 takes about 1.5 s. With timeScale 0 it never advances.
            t += Time.deltaTime * (Time.timeScale / transitionDuration);
            // The target is read again each frame, so the lerp chases a moving player while z
            // stays pinned at -10.
            Vector3 targetPos = new Vector3(target.position.x, target.position.y, -10);
            transform.position = Vector3.Lerp(startingPos, targetPos, t);
            yield return 0;
        }
    }
    System.Collections.IEnumerator CameraZoom(float targetZoom = 4) //Lineární interpolace - Transition, ale s velikostí kamery
    {
        float t = 0f;
        float currentZoom = Camera.main.orthographicSize;
        while (t < 1.0f)
        {
            t += Time.deltaTime * (Time.timeScale / transitionDuration);
            Camera.main.orthographicSize = Mathf.Lerp(currentZoom, targetZoom, t);
            yield return 0;
        }
        // A camera without a death collider, which Start warns of, has nothing to resize. The
        // collider is resized only after the zoom finishes.
        if (deathCollider != null)
        {
            deathCollider.UpdateSize();
        }
    }
    public void ZoomIn()
    {
        StartCoroutine(CameraZoom(zoomInSize));
    }
    public void ZoomOut()
    {
        StartCoroutine(CameraZoom(zoomOutSize));
    }
    public void SwapTo(Vector3 newCameraLocation, bool addOffset = true)
    {
        foreach (Coroutine cor in runningTransitionCoroutines)
        {
            StopCoroutine(cor);
        }
        if (!addOffset)
        {
            Camera.main.transform.position = newCameraLocation;
        }
        else
        {
            // With the offset, the camera sits one unit right of the given point with z forced to
            // -10. Without it, the vector is used as given, including z.
            Camera.main.transform.position = new Vector3(newCameraLocation.x + 1, newCameraLocation.y, -10);
        }
    }
}
