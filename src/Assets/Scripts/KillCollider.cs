/*
 * Any 2D collision with this object asks GameManager to kill the player, passing this object.
 */
using UnityEngine;

public class KillCollider : MonoBehaviour {
    void OnCollisionEnter2D(Collision2D coll) {
        //KILL PLAYER!!!
        GameManager.Instance.KillPlayer(gameObject);
    }
}
