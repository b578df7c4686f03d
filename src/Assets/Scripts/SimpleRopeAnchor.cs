/*
 * Draws a straight two-point line from this object to externalAnchor. It resets both ends every
 * frame so the line follows either one as it moves. Rope reuses lineRenderer.
 */
using UnityEngine;

public class SimpleRopeAnchor : MonoBehaviour {

    public Transform externalAnchor;

    protected LineRenderer lineRenderer;

	// Use this for initialization
	void Start () {
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.SetVertexCount(2);
        lineRenderer.SetPosition(0, transform.position);
        lineRenderer.SetPosition(1, externalAnchor.position);
	}
	
	// Update is called once per frame
	void Update () {
        lineRenderer.SetPosition(0, transform.position);
        lineRenderer.SetPosition(1, externalAnchor.position);
	}
}
