// One test a job of the game, through the host's own levels and commands, then the rules the jobs
// rest on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test drives the static Engine and game state, which the assembly attribute keeps from
/// running in parallel, and each test calls Program.Start. The PlayerPrefs file and Application
/// flags carry over from test to test.
/// </summary>
public class Jobs
{
    /// <summary>
    /// Sends each command to the host in turn and keeps only the screen printed after the last one;
    /// with no commands it gives an empty string.
    /// </summary>
    static string Do(params string[] commands)
    {
        string screen = "";
        foreach (string command in commands)
            screen = Program.Do(command);
        return screen;
    }

    /// <summary>
    /// The 2.5 s wait lets the Skip button appear. The 0.1 s after Skip covers the frame that loads
    /// the requested level, because Engine.Step loads a level only at the end of a frame.
    /// </summary>
    static string Play(string language = "English") { return Do("click Play", "click " + language, "wait 2.5", "click Skip", "wait 0.1"); }
    static string NewGame(string language = "English") { Program.Start(); return Play(language); }
    /// <summary>
    /// Reads Engine.scene directly, unlike Find. An enemy destroyed between frames, as by Kill,
    /// still counts until the next step removes it.
    /// </summary>
    static List<GameObject> Enemies() { return Engine.scene.Where(g => g.tag == "Enemy").ToList(); }
    static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }
    /// <summary>
    /// Throws if no live object has that name or if it has no Renderer.
    /// </summary>
    static float Alpha(string name) { return GameObject.Find(name).renderer.material.color.a; }

    static float Distance(GameObject a, GameObject b)
    {
        Vector3 d = a.transform.position - b.transform.position;
        return (float)System.Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
    }

    /// <summary>
    /// Worked example: world (0, 4) maps to screen (0·64+480, 4·64+320) = (480, 576), which the
    /// host turns back into a ray onto that point.
    /// </summary>
    static void Aim(GameObject g)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(g.transform.position);
        Do("aim " + p.x + " " + p.y);
    }

    // Puts one of the game's own bullets on an object for a frame; true when the bullet survives.
    static bool Hit(GameObject bullet, GameObject at, float dx = 0, float dy = 0)
    {
        // The clone keeps the prefab's velocity, so it moves one frame's worth before Collide
        // checks it. b != null uses Object's operator, which treats a destroyed clone as null.
        GameObject b = (GameObject)Object.Instantiate(bullet, at.transform.position + new Vector3(dx, dy, 0), Quaternion.identity);
        Do("wait 0.02");
        return b != null;
    }

    static void Kill(GameObject enemy)
    {
        // Stops once the enemy compares equal to null; an enemy whose shield needs more than nine
        // hits survives.
        for (int i = 0; i < 9 && enemy != null; i++)
            enemy.GetComponent<enemyCtrl>().shieldBar.DamageShield();
    }

    [Fact]
    public void MainMenuShowsItsButtonsAndTheSavedHiscore()
    {
        // Saved before Start so the menu reads it; EndsWith needs the hiscore text to be the
        // screen's last line.
        PlayerPrefs.SetInt("Score", 40);
        string screen = Program.Start();
        foreach (string button in new[] { "X", "Play", "Instructions", "Options", "Credits" })
            Assert.Contains("button " + button, screen);
        Assert.EndsWith("text hiscore: Hiscore: 40", screen);
    }

    [Fact]
    public void InstructionsAndCreditsShowTheirPageAndGoBack()
    {
        Program.Start();
        Assert.Contains("texture instructions", Do("click Instructions"));
        Assert.Contains("button Credits", Do("click Menu"));
        Assert.Contains("label Mara Quintel", Do("click Credits"));
        Assert.Contains("button Credits", Do("click Menu"));
    }

    [Fact]
    public void OptionsSetTheMusicVolumeAndResetTheHiscore()
    {
        PlayerPrefs.SetInt("Score", 40);
        Program.Start();
        Do("click Options");
        // "slide 0.3" queues a value that HorizontalSlider clamps into its range and records with
        // two decimals.
        Assert.Contains("slider 0.3", Do("slide 0.3"));
        Assert.Equal(0.3f, GameObject.Find("song").GetComponent<AudioSource>().volume);
        Assert.EndsWith("text hiscore: ", Do("click Reset Hiscore"));
        Assert.Equal(0, PlayerPrefs.GetInt("Score"));
        Assert.Contains("button Credits", Do("click Menu"));
    }

    [Fact]
    public void PlayFadesInTheNarrationAndTheGameLoadsWhenItEnds()
    {
        Program.Start();
        Do("click Play", "click English");
        AudioSource song = GameObject.Find("song").GetComponent<AudioSource>();
        Assert.True(song.isPlaying);
        Assert.Equal(20, song.clip.length);
        // Worked timing: 0.48 s in, the movie texture's alpha reads 0.25. After 0.48 + 1.6 + 17.5
        // = 19.58 s the 20 s clip still plays and level 0 stays; 0.5 s more passes its end, so
        // level 1 loads.
        string screen = Do("wait 0.48");
        Assert.Contains("texture movie 0.25", screen);
        Assert.DoesNotContain("Skip", screen);
        Assert.Contains("button Skip", Do("wait 1.6"));
        Do("wait 17.5");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Contains("texture life", Do("wait 0.5"));
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void XQuits()
    {
        Program.Start();
        Do("click X");
        Assert.True(Application.hasQuit);
        // hasQuit is static and would otherwise stay set for later tests.
        Application.hasQuit = false;
    }

    [Fact]
    public void WavesSpawnOnTheGridAndEachBringsOneMore()
    {
        string screen = NewGame();
        Assert.Contains("text time: WAVE: 1", screen);
        Assert.Equal(3, Enemies().Count);
        Assert.All(Enemies(), e => Assert.InRange(e.transform.position.x, -4, 3));
        // The level file puts the player in the middle of its top row.
        Vector3 p = Camera.main.WorldToScreenPoint(Player.transform.position);
        Assert.Equal((480f, 576f), (p.x, p.y));
        // One second in, the wave label is blank; two more seconds bring a fourth enemy.
        Assert.Contains("text time: \n", Do("wait 1"));
        Do("wait 2");
        Assert.Equal(4, Enemies().Count);
        // Killing all four and stepping one frame starts wave 2, which again counts four.
        Enemies().ForEach(Kill);
        Assert.Contains("text time: WAVE: 2", Do("wait 0.02"));
        Assert.Equal(4, Enemies().Count);
        // Out of the enemies' range, the player outlives 25 more spawns: each takes a cell of its own.
        Player.transform.position = new Vector3(0, 40, 0);
        // Worked count: the four enemies present plus 25 spawns make 29, and 29 distinct positions
        // mean no two share a cell.
        Do("wait 78");
        List<Vector3> cells = Enemies().Select(e => e.transform.position).ToList();
        Assert.Equal((29, 29), (cells.Count, cells.Distinct().Count()));
    }

    [Fact]
    public void TheRoundEndsWhenItsMusicStops()
    {
        NewGame();
        // Escape freezes Time.time, yet the round ends 90 s on. The music's isPlaying counts
        // Time.clock, which Step advances by 0.02 s whatever the timeScale.
        Do("key Escape");
        Assert.DoesNotContain("GAME OVER", Do("wait 89.7"));
        Assert.Contains("text gameover: GAME OVER", Do("wait 0.3"));
    }

    [Fact]
    public void ThePlayerTurnsToTheCursorAndItsBulletsVanishAfterThreeSeconds()
    {
        NewGame();
        // World (7.5, 5): up and right of the player at (0, 4), above every enemy.
        Do("aim 960 640");
        // Worked: from (0, 4) to (7.5, 5) is (7.5, 1), of length sqrt(57.25) ≈ 7.566, so up.x
        // should be 7.5 / 7.566 ≈ 0.991, checked to three decimals.
        Assert.Equal(7.5 / System.Math.Sqrt(57.25), Player.transform.up.x, 3);
        Do("press 0");
        Assert.NotNull(GameObject.Find("bullet(Clone)"));
        // Still there at 2.9 s and gone by 3.1 s, bracketing a three-second lifetime.
        Do("wait 2.9");
        Assert.NotNull(GameObject.Find("bullet(Clone)"));
        Do("wait 0.2");
        Assert.Null(GameObject.Find("bullet(Clone)"));
    }

    [Fact]
    public void EnemiesFaceThePlayerAndFireEveryWaitSeconds()
    {
        List<GameObject> enemies = new List<GameObject>();
        // Up to 20 new games, until the first wave holds at least two enemy types, so both kinds
        // of shooter are checked.
        for (int i = 0; i < 20 && enemies.Select(e => e.GetComponent<enemyCtrl>().type).Distinct().Count() < 2; i++)
        {
            NewGame();
            enemies = Enemies();
        }
        // The enemies started four frames before the game's first wait ended.
        Dictionary<GameObject, float> last = enemies.ToDictionary(e => e, e => Time.time - 0.08f);
        HashSet<GameObject> seen = new HashSet<GameObject>();
        HashSet<enemyCtrl.enemyType> types = new HashSet<enemyCtrl.enemyType>();
        for (int i = 0; i < 500 && types.Count < 2; i++)
        {
            Do("wait 0.02");
            // seen.Add inside the filter lets each new bullet through exactly once.
            foreach (GameObject bullet in Engine.scene.Where(g => g.name == "enemyBullet(Clone)" && seen.Add(g)).ToList())
            {
                // A bullet is credited to its nearest enemy, since it has moved only one frame
                // from its shooter; enemies spawned later have no entry in last and are skipped.
                GameObject shooter = Enemies().OrderBy(e => Distance(e, bullet)).First();
                enemyCtrl enemy = shooter.GetComponent<enemyCtrl>();
                if (!last.ContainsKey(shooter))
                    continue;
                // The interval must fall from wait to wait + 0.03 s, so at most one 0.02 s frame
                // late.
                Assert.InRange(Time.time - last[shooter], enemy.wait, enemy.wait + 0.03f);
                last[shooter] = Time.time;
                types.Add(enemy.type);
                Vector3 toPlayer = Player.transform.position - shooter.transform.position;
                toPlayer.Normalize();
                // Dividing by the bullet speed gives a unit vector to compare with the direction
                // to the player.
                Vector3 velocity = bullet.rigidbody.velocity / enemy.bullletSpeed;
                Assert.Equal(toPlayer.x, velocity.x, 3);
                Assert.Equal(toPlayer.y, velocity.y, 3);
                Assert.Equal(enemy.type == enemyCtrl.enemyType.enemy2 ? 2 : 1, bullet.transform.localScale.x);
            }
        }
        Assert.Equal(2, types.Count);
    }

    [Fact]
    public void PlayerBulletsWearDownAnEnemyShieldUntilItExplodes()
    {
        NewGame();
        GameObject target = Enemies().OrderBy(e => Distance(e, Player)).First();
        enemyCtrl enemy = target.GetComponent<enemyCtrl>();
        Aim(target);
        // One shot a frame for as many frames as the shield's starting value, then only waiting,
        // for 75 frames (1.5 s) at most.
        float shots = enemy.shieldBar.shield;
        HashSet<float> seen = new HashSet<float>();
        string screen = "";
        for (int i = 0; i < 75 && target != null; i++)
        {
            screen = Do(i < shots ? "press 0" : "wait 0.02");
            seen.Add(enemy.shieldBar.shield);
        }
        Assert.True(target == null);
        // The shield must have read 1 on some frame before the enemy died.
        Assert.Contains(1f, seen);
        Assert.EndsWith("text score: " + enemy.points, screen);
        Assert.NotNull(GameObject.Find("explosion(Clone)"));
    }

    [Fact]
    public void EnemyHitsCostShieldThenLivesUntilGameOverAndPlayAgainStartsAfresh()
    {
        PlayerPrefs.SetInt("Score", 0);
        NewGame();
        GameObject bullet = Enemies()[0].GetComponent<enemyCtrl>().bullet;
        Kill(Enemies()[0]);
        int score = GameControl.score;
        Assert.False(Hit(bullet, Player));
        Hit(bullet, Player);
        Do("wait 0.02");
        Transform bar = Player.GetComponent<playerControl>().shieldBar.greenbar.transform;
        // After two hits, the green bar sits at 0.6 scale and is shifted by half the lost width:
        // (0.6 − 1) / 2 = −0.2.
        Assert.Equal(0.6f, bar.localScale.x, 4);
        Assert.Equal(-0.2f, bar.localPosition.x, 4);
        // Hits three to five empty the shield while lives stay at 3; the sixth costs a life and
        // refills the shield to 5.
        for (int i = 0; i < 3; i++)
            Hit(bullet, Player);
        Assert.Equal((0f, 3), (playerControl.shield, playerControl.lives));
        Hit(bullet, Player);
        Assert.Equal((5f, 2), (playerControl.shield, playerControl.lives));
        // Two life icons are drawn at full alpha.
        Assert.Equal(2, Do("wait 0.02").Split('\n').Count(l => l == "texture life 1"));
        // Worked count from 2 lives and shield 5: 5 hits empty it, one costs a life, then 5 more
        // and one more leave none, 12 in all.
        for (int i = 0; i < 12; i++)
            Hit(bullet, Player);
        Assert.Contains("text gameover: GAME OVER", Do("wait 0.02"));
        // The hiscore was set to 0 first, so the score taken after the kill is what must be saved.
        Assert.Equal(score, PlayerPrefs.GetInt("Score"));
        string screen = Do("click Play Again", "wait 0.1");
        Assert.DoesNotContain("GAME OVER", screen);
        Assert.Contains("WAVE: 1", screen);
        Assert.Equal((0, 3, 3), (GameControl.score, playerControl.lives, Enemies().Count));
    }

    [Fact]
    public void AHiscoreThatTheRunDoesNotBeatIsKept()
    {
        PlayerPrefs.SetInt("Score", 1000);
        NewGame();
        GameObject bullet = Enemies()[0].GetComponent<enemyCtrl>().bullet;
        // 18 = 3 × 6 hits end the round, as counted in the test above, and the saved 1000 must
        // stay.
        for (int i = 0; i < 18; i++)
            Hit(bullet, Player);
        Assert.True(GameControl.over);
        Assert.Equal(1000, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void RightClickTeleportsOntoAnEnemyAfterItsShieldTime()
    {
        NewGame();
        GameObject target = Enemies()[0];
        float shield = target.GetComponent<enemyCtrl>().shieldBar.shield;
        Vector3 at = target.transform.position;
        Aim(target);
        // Worked timing for a shield of 5: the teleport waits 0.35 × 5 = 1.75 s, so the enemy
        // still stands at 1.70 s and is gone by 1.80 s.
        Do("press 1", "wait " + (0.35f * shield - 0.05f));
        Assert.True(target != null);
        Do("wait 0.1");
        Assert.True(target == null);
        Assert.Equal(at, Player.transform.position);
        // The teleport kill must give no score and leave two of the three enemies; the border's
        // alpha must read shield / 6.
        Assert.Equal((0, 2), (GameControl.score, GameControl.enemyCount));
        Assert.Equal(shield / 6, Alpha("border"), 3);
    }

    [Fact]
    public void TheLaserKillsTheEnemiesAroundThePlayerForTheirPoints()
    {
        List<GameObject> near = new List<GameObject>();
        // Whole games are retried, up to 10, until some enemy ends within 3.4 units of the player.
        for (int i = 0; i < 10 && near.Count == 0; i++)
        {
            NewGame();
            // Two teleports give at least 6 charges; the second goes where most enemies are near.
            foreach (GameObject target in new[] { Enemies()[0], null })
            {
                Aim(target ?? Enemies().OrderBy(e => -Enemies().Count(o => Distance(o, e) < 3.4f)).First());
                Do("press 1", "wait 1.5");
            }
            near = Enemies().Where(e => Distance(e, Player) < 3.4f).ToList();
        }
        int points = near.Sum(e => e.GetComponent<enemyCtrl>().points);
        GameObject bullet = near[0].GetComponent<enemyCtrl>().bullet;
        Do("press 2");
        // One press must destroy every nearby enemy, score exactly their summed points and leave
        // the border at alpha 0.
        Assert.All(near, e => Assert.True(e == null));
        Assert.Equal(points, GameControl.score);
        Assert.Equal(0, Alpha("border"));
        // Enemy bullets pass through it, off the grid's cells and the player.
        Assert.True(Hit(bullet, GameObject.Find("laser"), 0.5f, 1.5f));
    }

    [Fact]
    public void EscapePausesAndMenuLeadsToANewGame()
    {
        NewGame();
        // While paused, a second of waiting leaves Time.time unchanged; Escape again resumes it.
        Assert.Contains("button Play Again", Do("key Escape"));
        float time = Time.time;
        Do("wait 1");
        Assert.Equal(time, Time.time);
        Assert.DoesNotContain("Play Again", Do("key Escape"));
        Assert.True(Time.time > time);
        Do("key Escape");
        Assert.Contains("button Credits", Do("click Menu"));
        Assert.Contains("text time: WAVE: 1", Play());
    }

    [Fact]
    public void SpanishShowsItsWaveTextAndRetryLabel()
    {
        Assert.Contains("text time: OLA: 1", NewGame("Español"));
        Assert.Contains("button Jugar De Nuevo", Do("key Escape"));
    }

    [Fact]
    public void BulletsPassTheirOwnSideAndTheLaserAndDieOnTheOther()
    {
        NewGame();
        GameObject enemy = Enemies()[0];
        playerControl player = Player.GetComponent<playerControl>();
        GameObject enemyBullet = enemy.GetComponent<enemyCtrl>().bullet;
        Assert.False(Hit(enemyBullet, Player));
        Assert.False(Hit(player.bullet, enemy));
        Assert.True(Hit(enemyBullet, enemy));
        Assert.True(Hit(player.bullet, Player));
    }
}
