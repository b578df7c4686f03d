/*
 * Extends the two-point anchor line into a sagging rope. It draws smoothness extra vertices
 * between this object and externalAnchor and recomputes them every frame.
 */
using UnityEngine;

public class Rope : SimpleRopeAnchor {

    public int smoothness = 1;
    public float stiffness = 1f;

    private int totalPoints;

    public bool rigidBodies;
    public bool colliders;
    private bool noPhysics;

    // Use this for initialization
    void Start () {
        lineRenderer = GetComponent<LineRenderer>();
        // Both endpoints plus the interior vertices; smoothness 1 gives 3 points.
        totalPoints = 2 + smoothness;
        if (!rigidBodies && !colliders) {
            noPhysics = true;
        }

        initPoints();
	}

    void initPoints() {
        lineRenderer.SetVertexCount(totalPoints);
        lineRenderer.SetPosition(0, transform.position);
        lineRenderer.SetPosition(totalPoints-1, externalAnchor.position);

        if (totalPoints > 2) {
            for (int i = 1; i < totalPoints-1; i++) {
                Vector3 vtxPos = Vector3.Lerp(transform.position, externalAnchor.position,
                                 (float)i/totalPoints)*(-Mathf.Sin((float)i/totalPoints*Mathf.PI));
                lineRenderer.SetPosition(i, vtxPos);
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
        updatePoints();
	}

    void updatePoints() {
        // The endpoints follow this object and the anchor every frame.
        lineRenderer.SetPosition(0, transform.position);
        lineRenderer.SetPosition(totalPoints-1, externalAnchor.position);

        if (totalPoints > 2) {
            for (int i = 1; i < totalPoints - 1; i++) {
                // Interior point i sits at fraction i/totalPoints along the straight line, lowered
                // by sin(fraction·π) units. With 3 points, i = 1 sits a third of the way along and
                // drops about 0.87.
                Vector3 vtxPos = Vector3.Lerp(transform.position, externalAnchor.position,
                                 (float)i/totalPoints) + new Vector3(0,-Mathf.Sin((float)i/totalPoints*Mathf.PI),0);
                lineRenderer.SetPosition(i, vtxPos);
            }
        }
    }
}
