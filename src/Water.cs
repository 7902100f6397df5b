using UnityEngine;

/// <summary>
/// A water surface of evenly spaced nodes across its width. Each node is a child trigger with a
/// WaterDetector, so a body falling in splashes the node it hits; the nodes spring back to rest,
/// damped, and pass part of their motion to their neighbours.
/// </summary>
public class Water : MonoBehaviour
{
    [Tooltip("Šířka hladiny")]
    public float width = 6f;
    [Tooltip("Počet bodů hladiny")]
    public int nodeCount = 13;
    [Tooltip("Tuhost pružiny, která vrací body do klidu")]
    public float springConstant = 0.02f;
    [Tooltip("Tlumení pohybu bodů")]
    public float damping = 0.04f;
    [Tooltip("Kolik pohybu se předá sousedům")]
    public float spread = 0.05f;

    private Transform[] nodes;
    private float[] heights;
    private float[] velocities;

    void Start()
    {
        nodes = new Transform[nodeCount];
        heights = new float[nodeCount];
        velocities = new float[nodeCount];

        float spacing = width / (nodeCount - 1);
        for (int i = 0; i < nodeCount; i++)
        {
            GameObject node = new GameObject("Node " + i);
            node.layer = gameObject.layer;
            node.transform.parent = transform;
            node.transform.position = new Vector3(transform.position.x - width / 2 + i * spacing, transform.position.y, transform.position.z);
            BoxCollider2D trigger = node.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.size = new Vector2(spacing, 1f);
            node.AddComponent<WaterDetector>();
            nodes[i] = node.transform;
        }
    }

    /// <summary>
    /// Gives the node nearest to x the vertical speed of the splash.
    /// </summary>
    public void Splash(float x, float velocity)
    {
        int nearest = 0;
        for (int i = 1; i < nodes.Length; i++)
        {
            if (Mathf.Abs(nodes[i].position.x - x) < Mathf.Abs(nodes[nearest].position.x - x))
            {
                nearest = i;
            }
        }
        velocities[nearest] = velocity;
    }

    void Update()
    {
        for (int i = 0; i < nodes.Length; i++)
        {
            float force = springConstant * heights[i] + velocities[i] * damping;
            velocities[i] -= force;
            heights[i] += velocities[i];
        }

        // Neighbours pull each other toward their own height, a few passes for a smoother wave.
        for (int pass = 0; pass < 4; pass++)
        {
            for (int i = 0; i < nodes.Length; i++)
            {
                if (i > 0)
                {
                    velocities[i - 1] += spread * (heights[i] - heights[i - 1]);
                }
                if (i < nodes.Length - 1)
                {
                    velocities[i + 1] += spread * (heights[i] - heights[i + 1]);
                }
            }
        }

        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].position = new Vector3(nodes[i].position.x, transform.position.y + heights[i], nodes[i].position.z);
        }
    }
}
