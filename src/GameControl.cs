/*
 * Runs one level. Start resets the shared static state, plays the music track (the Spanish clip
 * when idioma is "Espanol") and places the player from a 9×9 text map. The music also acts as the
 * level timer, because Update sets over once the audio stops. While the level is not over, a wave
 * of `wave` enemies spawns whenever enemyCount reaches zero, and one more enemy spawns every wait
 * seconds. auxmatriz marks grid cells taken by enemies and is cleared at each new wave; other
 * scripts decrement enemyCount when an enemy dies.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class GameControl : MonoBehaviour
{
    public GameObject[] enemies;//lista de enemigos
    public Vector2 spacing;
    
    public string fileName = "Nivel1";
    /// <summary>
    /// This is the number of enemies spawned in the next wave, and the wave shown on screen is wave
    /// minus 2, so the first wave shows as 1 with 3 enemies.
    /// </summary>
    public static int wave = 3;
    public static int enemyCount = 0;
    public static bool over = false;
    public static int score = 0;

    public static string idioma;
    public AudioClip clipEs;

    private Transform player;
    private char[,] matriz = new char[9,9];
    private float t;
    private List<GameObject> enemyList = new List<GameObject>();
    private float wait = 3.0f;
    /// <summary>
    /// Indexed by languagueInt, which is 0 by default and 1 for Spanish.
    /// </summary>
    private string[] waveString = {"WAVE: ","OLA: "};
    private int languagueInt;
    /// <summary>
    /// True marks a cell already taken by an enemy in the current wave.
    /// </summary>
    private bool[,] auxmatriz = new bool[9,9];
    
    void Start()
    {
        enemyCount = 0;
        over = false;
        score = 0;
        // Static values outlive scene loads, so each level resets them here.
        wave = 3;
        t = Time.time;
        
        if (idioma == "Espanol")
        {
            audio.clip=clipEs;
            audio.Play();
            languagueInt=1;
        }
        
        audio.Play();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        DrawMap();
    }
    void Update ()
    {
        // The level ends when the music ends, not only when the player runs out of lives.
        if(!audio.isPlaying)
        {
            over=true;
        }
        if(!over)
        {
            // Spawning the wave raises enemyCount back up, so this block runs once for each
            // cleared wave.
            if (enemyCount == 0)
            {
                for (int i = 0; i < 9; i++)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        auxmatriz[i,j] = false;
                    }
                }
                
                //inicializa enemigos
                for (int i = 0; i < wave; i++)
                     SpawnEnemyRandom();
                
                GUIgame.waveText = waveString[languagueInt] + (wave - 2);
                wave++;
            }
            // Timed spawns share the same cell marks, so cells stay unique until the next wave
            // clears them.
            if (Time.time > t + wait)
            {
                t = Time.time;
            SpawnEnemyRandom();
            }
        }
    }


    /// <summary>
    /// Picks a random prefab, parents it here, adds between -0.5 and 5 seconds to its attack
    /// interval and counts it. It then tries random cells until it finds a free one; integer
    /// Random.Range excludes its maximum, so only rows and columns 0 to 7 are used.
    /// </summary>
    private void SpawnEnemyRandom()
    {
        int x = Random.Range(0, enemies.Length);
        GameObject obj = Instantiate(enemies[x], Vector3.zero, 
                   Quaternion.Euler(90, 0, 0)) as GameObject;
        obj.transform.parent = transform;
        obj.GetComponent<enemyCtrl>().wait += Random.Range(-0.5f,5);
        enemyList.Add(obj);
        enemyCount++;
        while (true)
        {
            int i = Random.Range(0, 8);
            int j = Random.Range(0, 8);
            if (!auxmatriz[i, j])
            {
                auxmatriz[i, j] = true;
                // Cell (i, j) is offset by i*spacing.x and j*spacing.y, so with spacing (2, 1.5)
                // cell (3, 4) lands 6 right and 6 up.
                obj.transform.position = new Vector3(transform.position.x + (i * spacing.x), transform.position.y + (j * spacing.y), 0);
                break;
            }
        }
    }

    /// <summary>
    /// Reads nine lines from Niveles/&lt;fileName&gt;.txt under the data path. The first line fills
    /// row j = 8, so the file lists the top row first, and each character is stored by column.
    /// </summary>
    private void DrawMap()
    {
        StreamReader data = new StreamReader(Application.dataPath+"/Niveles/"+fileName+".txt");
        for (int j = 8; j >= 0; j--)
        {
            string linea = data.ReadLine();
            for (int i = 0; i < linea.Length; i++)
            {
                matriz[i, j] = linea[i];
            }
        }
        data.Close();

        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                Vector3 pos = new Vector3(transform.position.x + (i * spacing.x), transform.position.y + (j * spacing.y), 0);
                // Both 'O' and 'P' move the player, so the last match in scan order, which is the
                // highest column and then the highest row, decides the position.
                switch (matriz[i,j])
                {
                    case 'O'://O
                        player.position = pos;
                        break;
                   
                    case 'P'://P
                        player.position = pos;
                        break;
                }
            }
        }
    }
    
    /// <summary>
    /// Fills the map with 'O', then walks enemyList from the end and moves each enemy that still
    /// exists to a random free cell. A try that lands on a taken cell still counts down, so that
    /// enemy is left in place.
    /// </summary>
    private void SortEnemies()
    {
        int contador = enemyList.Count;
        GameObject[] eList = enemyList.ToArray();
        
        for (int j = 0; j < 9; j++)
        {
            for (int i = 0; i < 9; i++)
            {
                matriz[i,j] = 'O';
            }
        }

        while (contador > 0)
        {
            int i = Random.Range(0,8);
            int j = Random.Range(0,8);
            
            if(!auxmatriz[i,j])
            {
                auxmatriz[i,j] = true;
                if(eList[contador-1]!=null)eList[contador-1].transform.position = new Vector3(transform.position.x + (i * spacing.x), transform.position.y + (j * spacing.y), 0);
            }
            contador -= 1;
        }
        
        
    }
    
}
