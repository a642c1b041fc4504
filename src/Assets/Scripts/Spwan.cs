/*
 * Teleports any layer 8 object entering its trigger to its spawn point and clears its movement
 * flags.
 */
using UnityEngine;

public class Spwan : MonoBehaviour
{

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 8)
        {
            PlayerMovement player = other.GetComponent<PlayerMovement>();
            other.transform.position =  player.spwanPoint;
            player.isMoving = false;
            player.isRotate = false;
        }
    }
}
