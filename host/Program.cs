// The start: the host's part of the engine and no more. It builds level 0 (the menu) and level 1
// (the game, with its prefabs) in code, since no scene files are written, runs frames, takes typed
// commands and prints what the screen shows. Art is a blank placeholder: a named texture, a clip
// with only a length.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Printed as help when a command word is unknown and when an argument fails to parse, so the
    /// user sees the expected forms.
    /// </summary>
    const string Commands = "commands: click TEXT, slide V, key Escape, aim X Y, press N, wait S, look";

    public static void Main()
    {
        Console.WriteLine(Start());
        string line;
        // hasQuit is tested before ReadLine, so no further line is read once the application
        // quits; the loop also ends when input runs out and ReadLine returns null.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Console.WriteLine(Do(line));
            }
            catch (SystemException)
            {
                // A malformed argument; a script's own error comes wrapped and is not caught.
                Console.WriteLine(Commands);
            }
        }
    }

    // Hands the level builders to the engine, loads the menu and runs its first frame.
    public static string Start()
    {
        // The array index is the level number, so Menu must stay first and Game second for Load(0)
        // and any later load of level 1 to build the right level.
        Engine.scenes = new Action[] { Menu, Game };
        Engine.Load(0);
        // One frame runs before anything is printed, so the first screen reflects the freshly
        // loaded menu.
        Engine.Step();
        return Show();
    }

    // Runs one command, then shows the screen. An input is given in one frame and its effect
    // shown in the next; wait runs its own number of frames.
    public static string Do(string line)
    {
        string[] words = line.Split(' ');
        // The argument is everything after the first word, trimmed, so "click Play Game" gives arg
        // "Play Game" and button texts may hold spaces; an empty line gives an empty first word
        // and falls to the default case.
        string arg = line.Substring(words[0].Length).Trim();
        int frames = 2;
        switch (words[0])
        {
            // The click stays queued until a button with that exact text is drawn, which clears
            // it.
            case "click": GUI.click = arg; break;
            case "slide": GUI.slide = float.Parse(arg); break;
            // An unknown key name makes Enum.Parse throw an ArgumentException, which Main catches
            // and answers with the help text.
            case "key": Input.keys.Add(Enum.Parse<KeyCode>(arg)); break;
            // Only aim reads separate words, so "aim 3" throws IndexOutOfRangeException and is
            // likewise caught in Main.
            case "aim": Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0); break;
            case "press": Input.buttons.Add(int.Parse(arg)); break;
            // The seconds are divided by 0.02 and rounded, so "wait 1.5" runs 75 frames; zero,
            // negative or tiny values still run at least one frame.
            case "wait": frames = Math.Max(1, (int)Math.Round(float.Parse(arg) / 0.02f)); break;
            // Look prints at once without running any frames.
            case "look": return Look();
            default: return Commands;
        }
        for (int i = 0; i < frames; i++)
            Engine.Step();
        return Show();
    }

    static string Show()
    {
        // The GUI controls' lines come first, then one line per live object whose GUIText is
        // enabled.
        return string.Join("\n", GUI.record.Concat(Engine.scene.Select(g => g.GetComponent<GUIText>())
            .Where(t => t != null && t.enabled).Select(t => "text " + t.name + ": " + t.text)));
    }

    // Each live object with a collider or a renderer: name, tag, screen x y and a renderer's alpha.
    static string Look()
    {
        return string.Join("\n", Engine.scene.Where(g => g.GetComponent<Collider>() != null || g.renderer != null).Select(g =>
        {
            // Positions go through the main camera and are printed as whole screen units; alpha
            // gets at most two decimals.
            Vector3 p = Camera.main.WorldToScreenPoint(g.transform.position);
            return $"{g.name} {g.tag} {p.x:0} {p.y:0}" + (g.renderer == null ? "" : $" {g.renderer.material.color.a:0.##}");
        }));
    }

    public static void Menu()
    {
        GUImenu menu = new GameObject("menu").AddComponent<GUImenu>();
        menu.myskin = new GUISkin();
        menu.intructionsT = new Texture2D { name = "instructions" };
        menu.movT = new Texture2D { name = "movie" };
        menu.movAudioEs = new AudioClip { length = 20 };
        menu.movAudioEn = new AudioClip { length = 20 };
        menu.hiscore = new GameObject("hiscore").AddComponent<GUIText>();
        menu.song = Music(new GameObject("song"), 120);
    }

    public static void Game()
    {
        // Prefabs are built first because the player and the enemies keep references to them;
        // enemy bullets and player bullets sit on different layers.
        GameObject enemyBullet = Bullet("enemyBullet", 8);
        GameObject explosion = Engine.Prefab(new GameObject("explosion"));

        GameObject player = new GameObject("Player") { tag = "Player" };
        Collide(player, 0.4f);
        playerControl control = player.AddComponent<playerControl>();
        control.force = 8;
        control.gunTip = Child("gunTip", player, 0.6f).transform;
        control.shieldBar = Shield(player, 5, explosion);
        control.bullet = Bullet("bullet", 9);
        GameObject laser = new GameObject("laser");
        // The laser differs from an ordinary bullet by bulletType 1 and by a radius 3 collider on
        // its beam child instead of on itself.
        laser.AddComponent<bulletCtrl>().bulletType = 1;
        laser.AddComponent<Rigidbody>();
        Collide(Child("beam", laser, 0), 3);
        control.laser = Engine.Prefab(laser);
        control.teleportP = Engine.Prefab(new GameObject("teleportP"));

        GameControl game = new GameObject("GameControl").AddComponent<GameControl>();
        game.transform.position = new Vector3(-4, -4, 0);
        game.spacing = new Vector2(1, 1);
        game.enemies = new[]
        {
            Enemy("enemy1", enemyCtrl.enemyType.enemy1, 10, 2, 4, 3, enemyBullet, explosion),
            Enemy("enemy2", enemyCtrl.enemyType.enemy2, 20, 3, 3, 4, enemyBullet, explosion),
        };
        Music(game.gameObject, 90);
        game.clipEs = new AudioClip { length = 90 };
        game.fileName = "Nivel1";

        new GameObject("border").AddComponent<Renderer>();
        GameObject background = new GameObject("background");
        background.transform.position = new Vector3(0, 0, 60);
        // A radius 50 collider 60 units back gives the background a wide area of its own.
        Collide(background, 50);

        GUIgame gui = new GameObject("GUI").AddComponent<GUIgame>();
        gui.myskin = new GUISkin();
        gui.liveT = new Texture2D { name = "life" };
        // Only the game-over text is set here; time and score start with no text.
        gui.gameover = new GameObject("gameover").AddComponent<GUIText>();
        gui.gameover.text = "GAME OVER";
        gui.time = new GameObject("time").AddComponent<GUIText>();
        gui.score = new GameObject("score").AddComponent<GUIText>();
    }

    /// <summary>
    /// Adds an audio source to the object and starts a clip of the given length, returning the
    /// source for callers that keep it.
    /// </summary>
    static AudioSource Music(GameObject g, float length)
    {
        AudioSource source = g.AddComponent<AudioSource>();
        source.clip = new AudioClip { length = length };
        source.Play();
        return source;
    }

    /// <summary>
    /// The y offset is local, so the child follows its parent.
    /// </summary>
    static GameObject Child(string name, GameObject parent, float y)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(0, y, 0);
        return g;
    }

    static void Collide(GameObject g, float radius)
    {
        g.AddComponent<Collider>().radius = radius;
    }

    /// <summary>
    /// The player and each enemy type share this layout: a shield child holding the audio source
    /// and shieldbar, with a greenbar grandchild carrying the renderer.
    /// </summary>
    static shieldbar Shield(GameObject owner, float shield, GameObject explosion)
    {
        GameObject g = Child("shield", owner, 0);
        g.AddComponent<AudioSource>();
        shieldbar bar = g.AddComponent<shieldbar>();
        bar.shield = shield;
        bar.explosion = explosion;
        bar.greenbar = Child("greenbar", g, 0);
        bar.greenbar.AddComponent<Renderer>();
        return bar;
    }

    /// <summary>
    /// Each bullet gets a rigidbody and a radius 0.1 collider, and is returned as a prefab.
    /// </summary>
    static GameObject Bullet(string name, int layer)
    {
        GameObject g = new GameObject(name) { layer = layer };
        g.AddComponent<bulletCtrl>();
        g.AddComponent<Rigidbody>();
        Collide(g, 0.1f);
        return Engine.Prefab(g);
    }

    /// <summary>
    /// The enemy takes the Enemy tag and the same radius 0.4 collider as the player; its numbers go
    /// straight into enemyCtrl, for example enemy1 with 10 points, wait 2, speed 4 and shield 3.
    /// </summary>
    static GameObject Enemy(string name, enemyCtrl.enemyType type, int points, float wait, float speed, float shield, GameObject bullet, GameObject explosion)
    {
        GameObject g = new GameObject(name) { tag = "Enemy" };
        Collide(g, 0.4f);
        enemyCtrl enemy = g.AddComponent<enemyCtrl>();
        enemy.type = type;
        enemy.points = points;
        enemy.wait = wait;
        enemy.bullletSpeed = speed;
        enemy.bullet = bullet;
        enemy.shieldBar = Shield(g, shield, explosion);
        return Engine.Prefab(g);
    }
}
