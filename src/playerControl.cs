/*
 * Aims the player at the mouse through a raycast, fires on left click, and on right-clicking an
 * enemy teleports onto it after a delay, destroying it and banking its remaining shield as
 * charges. Six charges allow a middle-click laser, and the border object brightens as charges
 * build. Layer 8 hits drain the static shield and then a life. At zero lives the high score is
 * saved and GameControl.over is set.
 */
using UnityEngine;
using System.Collections;

public class playerControl : MonoBehaviour
{
    public shieldbar shieldBar;
    /// <summary>
    /// These are static, so Start resets them for each scene.
    /// </summary>
    public static int lives=3;
    public static float shield=5;
    public float force;
	
	public Transform gunTip;
    public GameObject bullet;
    public GameObject laser;
    public GameObject teleportP;

    private bool isTeleporting = false;
    private Vector3 pos;
    private GameObject border;
    
    private float charges;
    private float maxCharges = 6f;
    private shieldbar enemyshield;
    private RaycastHit hit = new RaycastHit();
    // Use this for initialization
    void Start()
    {
        lives = 3;
        shield = 5;
        // The bar's value then replaces the 5 set above.
        shield = shieldBar.shield;
        border = GameObject.Find("border");
    }

    // Update is called once per frame
    void Update()
    {
        // With maxCharges at 6, three charges give a half-white border, and since Lerp clamps,
        // anything above 6 stays fully white.
        border.renderer.material.color = Color.Lerp(Color.clear,Color.white,charges/maxCharges);
        
        if(charges >= maxCharges && Input.GetMouseButtonDown(2))
        {
            Shoot(1);
            // Firing spends all charges, including any beyond six.
            charges = 0;
        }
        
        //rotate
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // Only hits within 250 units turn the player, so pointing at nothing keeps the last
        // rotation.
        if (Physics.Raycast(ray, out hit, 250))
        {
            pos = new Vector3(hit.point.x,hit.point.y,0);
            Vector3 direction = pos - transform.position;
            direction.Normalize();
            // Atan2(x, y) measures from the up axis, and the angle is negated for the Z rotation.
            // A target straight to the right gives 90, and a -90 turn about Z points up toward it.
            float angle = Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
        
             transform.rotation = Quaternion.Euler(0,0,-angle);
            
            if(Input.GetMouseButtonDown(1) && hit.collider.tag == "Enemy" && !isTeleporting)
            {
                StartCoroutine(Teleport(hit.collider.gameObject));
            }
        }
        //Fire
        if (Input.GetMouseButtonDown(0))
        {
            Shoot(0);
        }
    }
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer == 8 && !GameControl.over)
        {
            // With a shield of 2, two hits bring it to 0, and the third costs a life and restores
            // the shield to 5.
            if (shield >0)
            {
                shield--;
                shieldBar.shield = shield;
            }
            else
            {
                shieldBar.shield = shield = 5;
                lives--;
            }
            
            if (lives <= 0)
            {	
				if(GameControl.score>PlayerPrefs.GetInt("Score"))
				{
					PlayerPrefs.SetInt("Score", GameControl.score);
				}
                GameControl.over = true;
            }
        }
    }

    /// <summary>
    /// Type 0 fires the bullet prefab from the gun tip with velocity up times force. Type 1 spawns
    /// the laser, motionless, at the player's centre and names it "laser" so bulletCtrl ignores it.
    /// Both use the gun tip's up axis for rotation.
    /// </summary>
    void Shoot(int ammoType)
    {
        GameObject bullet;
        Vector3 finalPos;
        Quaternion finalRot;
        bullet = this.bullet;
        finalPos = gunTip.position;
        finalRot = Quaternion.FromToRotation(Vector3.up, gunTip.up);

        // laser
        switch (ammoType)
        {
            case 1:
                bullet = this.laser;
                finalPos = transform.position;
                break;
            default:
                break;

        }
        GameObject bulleto = Instantiate(bullet, finalPos, finalRot) as GameObject;
        switch (ammoType)
        {
            case 0:
                bulleto.rigidbody.velocity = transform.up * force;
                break;
            case 1:
                bulleto.name = "laser";
                break;
            default:
                break;

        }
    }
    /// <summary>
    /// The delay is 0.35 s per point of the enemy's remaining shield, 1.4 s for 4, and that shield
    /// is then added to charges. The enemy can be destroyed during the wait, hence the null check;
    /// then nothing is added.
    /// </summary>
    IEnumerator Teleport(GameObject enemy)
    {
        // Blocks any new teleport until the wait ends.
        isTeleporting = true;
        Instantiate(teleportP,transform.position,Quaternion.identity);
        
        // The shield is read before the wait, and that value also sets the charges gained.
        enemyshield = enemy.GetComponent<enemyCtrl>().shieldBar;
        yield return new WaitForSeconds(0.35f * enemyshield.shield);
        isTeleporting = false;
        if(enemy != null)
        {
            charges += enemyshield.shield;
            transform.position = enemy.transform.position;
            Destroy(enemy);
            // Counting the kill keeps the wave logic in step, but no score is added.
            GameControl.enemyCount--;
        }
    }
}
