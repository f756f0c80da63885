/*
 * Reports any trigger contact to the game manager, which ends the round.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    //On trigger    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameManager.instance.PlayerCollided(this);    
    }

}
