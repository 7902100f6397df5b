using UnityEngine;

/// <summary>
/// This effect creates unique particle system with all attributes and number of particles as the
/// particle system attacched to the gameobject. It can be used to create more particles in
/// game at once during run time on specific place.
/// </summary>
public class ScaleParticles : MonoBehaviour
{
    [Tooltip("Procentuální velikost všech částic uvnitř.")]
    [Range(0, 200)]
    public int scalePercentage = 100;

    /// <summary>
    /// Scale particles according to setting in gameobject.
    /// </summary>
    private void Start()
    {
        // Deactivating while changing sizes and reactivating afterwards makes systems that play on
        // awake restart with the new values.
        gameObject.SetActive(false);

        ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particleSystem in particles)
        {
            // Multiplies the current size: 150% turns a start size of 2 into 3.
            particleSystem.startSize = particleSystem.startSize * (scalePercentage / 100f);
            ParticleSystem.ShapeModule pm = particleSystem.shape;
            // Disabled shape modules keep their radius.
            if (pm.enabled)
            {
                pm.radius = pm.radius * (scalePercentage / 100f);
            }
        }

        gameObject.SetActive(true);
    }
}
