/*
 * Turns an enemy toward the player each frame and fires a shot along its forward axis every wait
 * seconds, with enemy2 shots doubled in size. While the game is running, each hit from a layer 9
 * object takes a point off the enemy's shieldbar.
 */
using UnityEngine;

public class enemyCtrl : MonoBehaviour
{
    public enemyType type;
    public int points;
    public shieldbar shieldBar;
    
    //ataque
    public GameObject bullet;
    public float bullletSpeed;
    /// <summary>
    /// GameControl adds a random -0.5 to 5 seconds to this when the enemy spawns.
    /// </summary>
    public float wait;

    private float t;
    private Transform player;

    void Start()
    {
        t = Time.time;
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    
    public enum enemyType
    {
        enemy1 = 0,
        enemy2 = 1
    }

    void Update()
    {       
       
        if (Time.time > t + wait)
        {
            t = Time.time;
            Attack();
        }
        
        //rotate
        Vector3 target = transform.InverseTransformPoint(player.position);
        // This is the player's angle in the enemy's local x–z plane, so rotating by it about local
        // y each frame keeps forward aimed at the player.
        float angle = Mathf.Atan2(target.x, target.z) * Mathf.Rad2Deg;
        transform.Rotate(0, angle, 0);
    }
    void Attack()
    {
        // Turns the prefab's up axis toward the firing direction.
        Quaternion rot = Quaternion.FromToRotation(Vector3.up, transform.forward);
        GameObject bulleto = Instantiate(bullet,transform.position,rot) as GameObject;
        bulleto.rigidbody.velocity = transform.forward * bullletSpeed;

        switch(type)
        {
            case enemyType.enemy1:
                break;
            case enemyType.enemy2:
                bulleto.transform.localScale *= 2;
                break;
        }
    }
    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.layer == 9 && !GameControl.over)
            shieldBar.DamageShield();
    }
}
