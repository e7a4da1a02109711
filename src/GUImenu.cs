/*
 * Draws the title menu with immediate-mode GUI and switches screens through the private index: 0
 * is the main menu, 1 options, 2 credits, 3 language choice and 4 instructions. Picking a language
 * sets GameControl.idioma, chooses the matching voice clip and starts PlayMovie. PlayMovie plays
 * that clip on the song source and fades a full-screen texture from clear to white over two
 * seconds. Once the fade ends, OnGUI loads scene 1 when the clip stops, or sooner through Skip.
 * Update copies the saved "Score" preference into the hiscore text whenever it is above zero.
 */
using UnityEngine;
using System.Collections;

public class GUImenu : MonoBehaviour
{
    public Texture2D intructionsT;
    public Texture2D movT;
    public AudioClip movAudioEs;
    public AudioClip movAudioEn;
    
    private int index = 0;
    public static bool ProBuilt = true;
    public GUIText hiscore;
    public AudioSource song;
    public GUISkin myskin;
    private float fs_label;
    private float fs_button;
    private bool movie = false;
    private Color movieColor;
    private AudioClip movAudio;
    
    void Start()
    {
            movieColor = Color.clear;
            // A game left paused or over stops time, and the fade below needs it running.
            Time.timeScale = 1;
            // Both sizes scale with screen height: at 640 pixels tall the button size is 60 and
            // the label size is 48.
            fs_button = (Screen.height) * 0.09375f;
            fs_label = (Screen.height) * 0.075f;
    }
    void Update()
    {
        if (PlayerPrefs.GetInt("Score")>0)
        {
            // Update rewrites this every frame, but only for scores above zero, so after a reset
            // the text stays as the options screen cleared it.
            hiscore.text = "Hiscore: "+PlayerPrefs.GetInt("Score");
        }
    }
    void OnGUI ()
    {
        GUI.skin = myskin;
        GUI.color = Color.white;
        
        // The X button is drawn on every screen at the layout's default position and quits the
        // application.
        if (GUILayout.Button("X"))
        {
            Application.Quit();
        }
        switch (index)
        {
            // Sets the button font to 7.8% of screen height, which is 50 at 640 pixels tall. This
            // writes into the shared skin asset, so the size carries over to the other screens,
            // and fs_button also sets the Skip button's height.
            case 0:fs_button = (Screen.height) * 0.078125f;myskin.button.fontSize = (int) fs_button;
                //contenedor de botones
                GUILayout.BeginArea(
                    new Rect(Screen.width * 0.2f, Screen.height * 0.5f, Screen.width * 0.6f, Screen.height * 0.45f)
                    );
                GUILayout.BeginVertical();
                
                if (GUILayout.Button("Play"))
                {
                    index = 3;
                }
                if (GUILayout.Button("Instructions"))
                {
                    index = 4;
                }
                if (GUILayout.Button(new GUIContent("Options", "3")))
                {
                    index = 1;
                }
                if (GUILayout.Button(new GUIContent("Credits","0")))
                {
                    index = 2;
                }
                
                
                GUILayout.EndVertical();
                GUILayout.EndArea();//fin de contenedor
                break;
                    
            case 1://opciones
                // The centring is set on the skin itself and stays in effect for later screens.
                myskin.label.alignment = TextAnchor.MiddleCenter;
                GUILayout.BeginArea(
                new Rect(Screen.width * 0.35f, Screen.height * 0.35f, Screen.width * 0.3f, Screen.height * 0.45f)
                );
                GUILayout.BeginVertical();
                GUILayout.Label("music");
                // The slider writes straight into the song source's volume on every frame the
                // options screen is drawn.
                song.volume = GUILayout.HorizontalSlider(song.volume, 0.0f, 1.0f);
                
                if (GUILayout.Button("Reset\nHiscore"))
                {
                	// Storing 0 stops Update from rewriting the text, so the text is cleared here
                	// by hand.
                	PlayerPrefs.SetInt("Score",0);
                	hiscore.text = string.Empty;
                }
                
                GUILayout.EndVertical();
                GUILayout.EndArea();
                if (GUI.Button(new Rect(Screen.width / 3f, Screen.height * 0.75f, Screen.width / 3f, Screen.height * 0.1f),new GUIContent("Menu","0")))
                {
                    index = 0;
                }
                break;
            case 2://Creditos
                // The credits use the label size computed in Start from screen height.
                myskin.label.fontSize = (int) fs_label;
                GUILayout.BeginArea(
                new Rect(Screen.width * 0.05f, Screen.height * 0.35f, Screen.width * 0.9f, Screen.height * 0.45f)
                );
                GUILayout.BeginHorizontal();
                GUILayout.BeginVertical();
                GUILayout.Label("Art:");
                GUILayout.Label("Mara Quintel");
                GUILayout.EndVertical();
                GUILayout.BeginVertical();
                GUILayout.Label("Music:");
                GUILayout.Label("Tomas Verdell");
                GUILayout.EndVertical();
                GUILayout.BeginVertical();
                GUILayout.Label("Programming:");
                GUILayout.Label("Nico Barrow");
                GUILayout.Label("Ivo Lindqvist");
                GUILayout.EndVertical();
                
                
                GUILayout.EndHorizontal();
                GUILayout.EndArea();
                
                if (GUI.Button(new Rect(Screen.width / 3f, Screen.height * 0.75f, Screen.width / 3f, Screen.height * 0.1f), "Menu"))
                {
                    index = 0;
                }
                break;
            case 3:
                GUILayout.BeginArea(
                new Rect(Screen.width * 0.1f, Screen.height * 0.5f, Screen.width * 0.8f, Screen.height * 0.45f)
                );
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("Español"))
                {
                    // GameControl.Start reads this in the next scene, and only "Espanol" switches
                    // its audio and wave text.
                    GameControl.idioma = "Espanol";
                    movAudio = movAudioEs;
                	StartCoroutine(PlayMovie());                	
                }
                if (GUILayout.Button("English"))
                {
                    GameControl.idioma = "English";
                    movAudio = movAudioEn;
                    StartCoroutine(PlayMovie());
                }
                GUILayout.EndHorizontal();
                GUILayout.EndArea();
                break;
            case 4:
                GUI.DrawTexture(new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.6f),intructionsT);
                 if (GUI.Button(new Rect(Screen.width / 3f, Screen.height * 0.75f, Screen.width / 3f, Screen.height * 0.1f), "Menu"))
                {
                    index = 0;
                }
                break;
        }
	// The movie texture is drawn over every screen each frame, and it stays invisible until
	// PlayMovie raises movieColor from clear.
	GUI.color = movieColor;
        GUI.DrawTexture(new Rect(0,-1,Screen.width,Screen.height+2),movT);
	// movie becomes true only when the fade ends. From then on, the scene changes as soon as the
	// voice clip on song stops.
	if(movie)
	{
		if(!song.isPlaying)
		{	
			Application.LoadLevel(1);
		}
		else
		{
			// Skip sits at the bottom right, and its height is the fs_button value the main menu
			// last set.
			if (GUI.Button(new Rect(Screen.width*0.8f,Screen.height-fs_button,Screen.width*0.2f,fs_button), "Skip"))
			{
		    		Application.LoadLevel(1);
			}
		}
		GUI.color=Color.white;
	}
    }
    
    /// <summary>
    /// Puts the chosen voice clip on song, plays it and lerps movieColor from clear to white. At
    /// 0.5 s of the 2 s the colour is 25% white, and the last step stays just below full white
    /// before movie is set.
    /// </summary>
    IEnumerator PlayMovie()
    {
    	float time = 2.0f;
    	float elapsedTime=0.0f;
        song.clip = movAudio;
        song.Play();
    	while(elapsedTime<time)
    	{    			
    		movieColor = Color.Lerp(Color.clear,Color.white,elapsedTime/time);
    		elapsedTime+=Time.deltaTime;
    		yield return null;
    	}
    	movie=true;
    }
}
