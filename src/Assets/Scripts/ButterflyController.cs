/*
 * Gives each butterfly a random tint, a tilt of up to 60 degrees and a random facing. It then
 * nudges the butterfly 0.03 units in a random direction every frame.
 */
using UnityEngine;

public class ButterflyController : MonoBehaviour {
    public Color[] colors;
    void Start () {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        // colors must be non-empty. The integer Random.Range excludes its upper bound.
        spriteRenderer.color = colors[Random.Range(0,colors.Length)];
        transform.Rotate(0f,0f,Random.value*60f);
        transform.localScale = new Vector3(Random.value>0.5f?0.5f:-0.5f,0.5f,1f);
    }
    void Update () {
        Vector2 randPos = Random.insideUnitCircle.normalized * 0.03f;
        transform.Translate(randPos.x,randPos.y,0f);
    }
}
