/*
 * Draws the in-game HUD each GUI pass: the shared wave text, the score and one icon per life, plus
 * a retry/menu panel while the game is over or paused with Escape. While that panel shows, time
 * scale is held at 0; otherwise it is set back to 1.
 */
using UnityEngine;
using System.Collections;

public class GUIgame : MonoBehaviour
{
    public GUISkin myskin;
    public Texture2D liveT;
    public GUIText gameover;
    public GUIText time;
    public GUIText score;
    public static float startTime;
    public static string waveText;
    bool pause;

    string[] retry = { "Play Again", "Jugar De Nuevo" };
    /// <summary>
    /// Indexes retry; Start sets it to 1 when GameControl.idioma is "Espanol".
    /// </summary>
    int languagueInt = 0;   //spanish = 1
    public float CountDownSeconds = 10f;

    // Use this for initialization
    void Start()
    {
        if (GameControl.idioma == "Espanol")
        {
            this.languagueInt = 1;
        }
        startTime = -1;
        gameover.enabled = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            pause = !pause;
        }
    }

    void OnGUI()
    {
        GUI.skin = myskin;
        time.text = GUIgame.waveText;

        if (GUIgame.waveText != string.Empty)
        {
            // Sleep clears waveText after one scaled second, so the label shows briefly.
            StartCoroutine(Sleep(1f));
        }

        if (GameControl.over || pause)
        {
            Time.timeScale = 0;
            if (GameControl.over)
            {
                gameover.enabled = true;
            }
            // On 1920x1080 this area starts at (192, 648) and is 1536x216.
            GUILayout.BeginArea(new Rect(Screen.width * 0.1f, Screen.height * 0.6f, Screen.width * 0.8f, Screen.height * 0.2f));

            GUILayout.BeginVertical();
            if (GUILayout.Button(retry[this.languagueInt]))
            {
                Application.LoadLevel(Application.loadedLevel);
            }
            if (GUILayout.Button("Menu"))
            {
                Application.LoadLevel(0);
            }
            GUILayout.EndVertical();

            GUILayout.EndArea();
        }
        else
        {
            Time.timeScale = 1;
        }

        score.text = "" + GameControl.score;
        for (var i = 0; i < playerControl.lives; i++)
        {
            // Icons sit side by side from the left, each 10% of screen width; three lives sit at x
            // 0, 0.1w and 0.2w.
            GUI.DrawTexture(new Rect(Screen.width * 0.1f * i, 0, Screen.width * 0.1f, Screen.height * 0.1f), liveT);
        }
    }

    IEnumerator Sleep(float sec)
    {
        yield return new WaitForSeconds(sec);

        GUIgame.waveText = string.Empty;
    }
}
