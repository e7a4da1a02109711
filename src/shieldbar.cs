/*
 * Draws a shrinking green bar for a shield. When an enemy's shield runs out, it destroys that
 * enemy with an explosion and its sound, and adds its points to the score.
 */
using UnityEngine;

public class shieldbar : MonoBehaviour
{
    public GameObject explosion;
	public GameObject greenbar;
	private int points;
	public float shield;
	public float iniShield;

	// Use this for initialization
	void Start ()
    {

        if(transform.parent.tag == "Enemy")
        {
            points = transform.parent.GetComponent<enemyCtrl>().points;
        }

        // The starting value is the reference for full bar width.
        iniShield = shield;

	}
	
	// Update is called once per frame
	void Update ()
    {
        greenbar.transform.localScale = new Vector3(shield/iniShield,greenbar.transform.localScale.y,1);
        // Keeps the bar's left edge at -0.5: at half shield the scale is 0.5 and the centre sits
        // at -0.25.
        greenbar.transform.localPosition = new Vector3(shield/iniShield/2-0.5f,0,-0.1f);
	}

    public void DamageShield()
    {
        // A hit at a shield of 1 or below destroys the parent, so a shield of 3 takes three hits.
        if (shield > 1)
        {
            shield--;
        }
        else
        {
            GameControl.enemyCount--;
            Instantiate(explosion, transform.position, Quaternion.identity);
            GameControl.score += points;
            audio.PlayOneShot(audio.clip);
            Destroy(transform.parent.gameObject);
        }
    }
}
