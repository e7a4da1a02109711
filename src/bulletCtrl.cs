/*
 * Handles a projectile's lifetime and hits. It destroys itself after three seconds, or on touching
 * anything other than the side its layer targets. With bulletType 1 it instead scores and destroys
 * every enemy it overlaps.
 */
using UnityEngine;

public class bulletCtrl : MonoBehaviour
{
    public int bulletType;//0 died if hit enemy. 1 cano intravenoso
    private int points;
    void Start()
    {
        Destroy(gameObject, 3);
    }
    
    void Update()
    {
        
    }
    void OnTriggerEnter(Collider col)
    {
        
        // Anything under a parent named "laser" is ignored, so shots pass through the laser the
        // player spawns.
        if(col.transform.parent!=null)
        {
            if(col.transform.parent.name == "laser")
            {            
                return;
            }
        }
        
        // Layer 8 shots survive only contact with enemies, so they can leave their shooter. Layer
        // 9 shots likewise survive contact with the player.
        if (col.gameObject.tag != "Enemy" && gameObject.layer == 8)
        {
            Destroy(gameObject);
        }
        if (col.gameObject.tag != "Player" && gameObject.layer == 9)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerStay(Collider col)
    {
        if(bulletType==1)
        {
            if (col.gameObject.tag == "Enemy"&&!GameControl.over)
            {
                points = col.gameObject.GetComponent<enemyCtrl>().points;
                GameControl.score+=points;
                // Destroy waits for the frame's end: untagged, a repeated stay skips this enemy.
                col.gameObject.tag = "Untagged";
                Destroy(col.gameObject);
                // Lowering the count lets GameControl start the next wave when it reaches zero.
                GameControl.enemyCount--;
            }
        }
    }
}
