using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FairyGUI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Receives everything written to the console once the constructor redirects it, so tests can
    /// search it for the sound:, ad: and log lines.
    /// </summary>
    StringWriter _out = new StringWriter();
    /// <summary>
    /// Looked up on each use rather than stored, so it follows whatever instance getInstance gives
    /// after the constructor's reset.
    /// </summary>
    static GameManager Game => GameManager.getInstance();

    // Every static of the game and of the stand-ins starts afresh; then AppEntry boots as in the start.
    public GameTests()
    {
        File.Delete("playerprefs.txt");
        Assembly[] ours = { typeof(AppEntry).Assembly, typeof(GameObject).Assembly };
        // Constants and readonly fields are skipped because they cannot be set, and open generic
        // types are skipped because their fields cannot be read without type arguments.
        foreach (FieldInfo f in ours.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsLiteral && !f.IsInitOnly))
        {
            object value = f.GetValue(null);
            // A field that holds a collection gets a new empty instance of the same type, so lists
            // such as Engine.scene and the timer list start empty; null fields stay null.
            if (value is System.Collections.IEnumerable)
                f.SetValue(null, Activator.CreateInstance(value.GetType()));
            else if (ours.Contains(value?.GetType().Assembly))
                f.SetValue(null, null);
        }
        // The output is redirected before booting, so the first frame's print is captured too.
        Console.SetOut(_out);
        Program.Boot();
    }

    /// <summary>
    /// Each command goes through Program.Run, so a click or tap also runs one frame and every
    /// command prints the screen into the captured output.
    /// </summary>
    static void Play(params string[] commands)
    {
        foreach (string command in commands)
            Program.Run(command);
    }

    static void WaitFor(Func<bool> done)
    {
        // Steps at most 9000 frames of 1/30 s, that is 300 s of game time, and stops as soon as
        // done holds; the assert fails the test if it never did.
        for (int i = 0; i < 9000 && !done(); i++)
            Engine.Step(1 / 30f);
        Assert.True(done());
    }

    static void StartGame()
    {
        // Waits out the two-second logo, clicks n1 on the start screen, then steps until an active
        // enemyBoat exists.
        Play("wait 2", "click n1");
        WaitFor(() => Tagged("enemyBoat").Length > 0);
    }

    static string[] Shown() => GRoot.inst.windows.Cast<UIWindow>().Select(w => w._comName).ToArray();
    static GComponent Screen(string comName) => GRoot.inst.windows.Cast<UIWindow>().First(w => w._comName == comName).contentPane;
    static GObject Hud(string name) => Screen("zhandou_com").GetChild(name);
    /// <summary>
    /// Only active objects count, so a raid bomb still hidden behind its warning is not returned.
    /// </summary>
    static GameObject[] Tagged(string tag) => Engine.scene.Where(g => g.CompareTag(tag) && g.activeSelf).ToArray();
    /// <summary>
    /// Returns the first looping source that is playing, and throws, failing the test, when there
    /// is none.
    /// </summary>
    static AudioSource Music() => Engine.scene.Select(g => g.GetComponent<AudioSource>()).First(a => a != null && a.loop && a.isPlaying);

    // Fires a torpedo and puts it in the target's way.
    static void Hit(GameObject target)
    {
        Play("tap");
        // The torpedo appears some frames after the tap, not on the tap's own frame.
        WaitFor(() => Tagged("bomb").Length > 0);
        // Putting the torpedo on the target makes their distance zero, which is below the sum of
        // two positive radii, so the next frame's overlap pass sends OnTriggerEnter2D to both.
        Tagged("bomb")[0].transform.position = target.transform.position;
        Play("wait 0.1");
    }

    [Fact]
    public void StartUpShowsTheLogoThenTheStartScreenAlone()
    {
        Assert.Equal(new[] { "logo_com" }, Shown());
        Play("wait 1.9");
        Assert.Equal(new[] { "logo_com" }, Shown());
        // Counting the boot frame, 1.9 s is 58 frames (about 1.93 s) and this 0.1 s makes 61
        // frames (about 2.03 s), so the switch to the start screen falls between the two.
        Play("wait 0.1");
        Assert.Equal(new[] { "kaishi" }, Shown());
        Assert.Equal("main", Music().clip.name);
    }

    [Fact]
    public void TheStartButtonPlaysTheIntroThenCountsDownToPlay()
    {
        Play("wait 2", "click n1");
        Assert.Equal(new[] { "kaishi" }, Shown());
        Play("wait 0.6");
        Assert.Equal(new[] { "zhandou_com" }, Shown());
        Assert.Equal("battle", Music().clip.name);
        Assert.True(Hud("n18").visible);
        Play("wait 2.8");
        Assert.False(Game._running);
        // The click frame plus 18, 84 and 9 frames puts the start of play between 103 and 112
        // frames after the click, about 3.43 to 3.73 s.
        Play("wait 0.3");
        Assert.True(Game._running);
        Assert.False(Hud("n18").visible);
        Assert.Equal("0", Hud("n13").text);
        Assert.Equal(new double[] { 100, 100, 100, 100 }, new[] { "n9", "n14", "n16", "n17" }.Select(n => Hud(n).asProgress.value));
        Assert.Equal(3, Game._player.BombCount);
    }

    [Fact]
    public void ATapFiresATorpedoAlongTheHeadingAndTheBarsRefill()
    {
        StartGame();
        // The tap frame and three more pass with no torpedo on the scene; three frames later
        // exactly one exists.
        Play("tap", "wait 0.1");
        Assert.Empty(Tagged("bomb"));
        Assert.Contains("sound: fire", _out.ToString());
        Play("wait 0.1");
        GameObject torpedo = Tagged("bomb").Single();
        Vector3 from = torpedo.transform.position;
        Play("wait 0.5");
        Vector3 way = (torpedo.transform.position - from).normalized;
        // The torpedo's motion over 0.5 s matches its own up vector to three decimals, so it
        // travels along its heading.
        Assert.Equal(torpedo.transform.up.x, way.x, 3);
        Assert.Equal(torpedo.transform.up.y, way.y, 3);
        Assert.Equal(new double[] { 100, 100 }, new[] { "n14", "n16" }.Select(n => Hud(n).asProgress.value));
        // Only n17 has dropped after the shot and is refilling, while n14 and n16 stay full.
        Assert.InRange(Hud("n17").asProgress.value, 10, 30);
        Play("tap", "wait 0.3", "tap", "wait 0.3", "tap");
        Assert.Equal(0, Game._player.BombCount);
        // The last of these taps finds no torpedo left and only logs the message; one torpedo
        // comes back within the next 3 s.
        Assert.Contains("no more bomb!", _out.ToString());
        Play("wait 3");
        Assert.Equal(1, Game._player.BombCount);
        Assert.Equal(100, Hud("n14").asProgress.value);
        Play("wait 5");
        Assert.Empty(Tagged("bomb"));
    }

    [Fact]
    public void BoatsEnterEveryFiveSecondsAndEachAcrossLowersTheBar()
    {
        StartGame();
        Play("wait 0.1");
        GameObject first = Tagged("enemyBoat").Single();
        Vector3 entered = first.transform.position;
        // A boat enters 3.7 to 3.8 units from the centre, on either side.
        Assert.InRange(Math.Abs(entered.x), 3.7f, 3.8f);
        Play("wait 1");
        // One second of travel moves the boat 0.2 units, checked to two decimals.
        Assert.Equal(0.2f, Math.Abs(first.transform.position.x - entered.x), 2);
        Play("wait 4.2");
        GameObject second = Tagged("enemyBoat").Single(b => b != first);
        // The second boat, at least 5.3 s in, uses a different lane (y) from the first.
        Assert.NotEqual(entered.y, second.transform.position.y);
        // Moving the boat to 3.95 on the side opposite its entry puts it past the far edge; within
        // 0.5 s it is destroyed and n20 reads 90.
        first.transform.position = new Vector2(-Math.Sign(entered.x) * 3.95f, entered.y);
        Play("wait 0.5");
        Assert.True(first == null);
        Assert.Equal(90, Hud("n20").asProgress.value, 3);
    }

    [Fact]
    public void ATorpedoSinksABoatAndItsLaneScoreFloats()
    {
        StartGame();
        GameObject boat = Tagged("enemyBoat").Single();
        // The expected score is the ceiling of the lane's y plus 2: a boat at y = 1.3 gives
        // ceil(3.3) = 4.
        int score = Mathf.CeilToInt(boat.transform.position.y + 2);
        Hit(boat);
        Assert.Empty(Tagged("bomb"));
        Assert.Equal("dead", boat.GetComponent<Animator>().lastTrigger);
        Assert.Contains("sound: blash", _out.ToString());
        Play("wait 0.8");
        Assert.True(boat == null);
        Assert.Equal(score.ToString(), Hud("n13").text);
        // The floating score label is the HUD child component that has an n24 child.
        GComponent label = Screen("zhandou_com").children.OfType<GComponent>().Single(c => c.GetChild("n24") != null);
        Assert.Equal(score.ToString(), label.GetChild("n24").text);
        // The label sits at the boat's screen x from WorldToLocal: with design size W by H, world
        // x = 2 maps to W/2 + 2·H/10.
        Assert.Equal(GRoot.inst.WorldToLocal(boat.transform.position).x, label.x);
        Play("wait 0.8");
        // After another 0.8 s the label has gone back to the pool and off the HUD.
        Assert.Null(label.parent);

        // Two boats in one lane sink in the same frame, just after a fire sound started: both
        // score and float, and the fire sound's end cuts neither blast short.
        WaitFor(() => Tagged("enemyBoat").Length > 0);
        // Spawn is called directly so a second boat exists at once; it is then moved into the
        // first boat's lane and given that boat's score.
        Game._boatSpawn.Spawn();
        GameObject[] boats = Tagged("enemyBoat");
        boats[1].transform.position = new Vector2(0, boats[0].transform.position.y);
        int each = boats[1].GetComponent<BoatBehav>()._score = boats[0].GetComponent<BoatBehav>()._score;
        Play("tap", "wait 0.3", "tap", "wait 0.3", "tap");
        GameObject[] torpedoes = Tagged("bomb");
        torpedoes[0].transform.position = boats[0].transform.position;
        torpedoes[1].transform.position = boats[1].transform.position;
        Play("wait 0.3");
        Assert.Contains(Engine.scene, g => g.GetComponent<AudioSource>() is AudioSource a && a.isPlaying && a.clip.name == "blash");
        Play("wait 0.6");
        // Both boats count: a first boat worth 3 followed by two worth 2 each would read 7.
        Assert.Equal((score + 2 * each).ToString(), Hud("n13").text);
        Assert.Equal(2, Screen("zhandou_com").children.OfType<GComponent>().Count(c => c.GetChild("n24")?.text == each.ToString()));
    }

    [Fact]
    public void ARaidIsWarnedOfThenItsBombCostsALife()
    {
        StartGame();
        Play("wait 4.9");
        Assert.DoesNotContain(Engine.scene, g => g.CompareTag("enemyBomb"));
        // The raid bomb appears between 4.9 and 5.1 s after StartGame returns, inactive at first,
        // with a warning object beside it.
        Play("wait 0.2");
        GameObject bomb = Engine.scene.Single(g => g.CompareTag("enemyBomb"));
        GameObject warning = Engine.scene.Single(g => g.name.StartsWith("warning"));
        Assert.False(bomb.activeSelf);
        // The warning sits at 0.9 times the bomb's height, checked to three decimals.
        Assert.Equal(bomb.transform.position.y * 0.9f, warning.transform.position.y, 3);
        Assert.Contains("sound: warning", _out.ToString());
        Play("wait 1");
        Assert.True(bomb.activeSelf);
        Assert.True(warning == null);
        WaitFor(() => Game._life < 3);
        Play("wait 0.1");
        // One life of three lost leaves n9 at 2/3 of 100, 66.7 to one decimal.
        Assert.Equal(66.7, Hud("n9").asProgress.value, 1);
    }

    [Fact]
    public void ATorpedoShootsDownARaidBomb()
    {
        StartGame();
        WaitFor(() => Tagged("enemyBomb").Length > 0);
        GameObject bomb = Tagged("enemyBomb")[0];
        Hit(bomb);
        Assert.Empty(Tagged("bomb"));
        Assert.False(bomb.GetComponent<SpriteRenderer>().enabled);
        Assert.Contains("sound: hitbomb", _out.ToString());
        // Hit hides the bomb's sprite at once; the object itself is gone within 0.4 s, and no life
        // is lost.
        Play("wait 0.4");
        Assert.True(bomb == null);
        Assert.Equal(3f, Game._life);
    }

    [Fact]
    public void BoatsThatMeetBothSinkUnscored()
    {
        StartGame();
        Play("wait 5.1");
        GameObject[] boats = Tagged("enemyBoat");
        // Putting one boat on the other makes them overlap on the next frame, so both get the dead
        // trigger and neither adds to the score or to SaveBoat.
        boats[1].transform.position = boats[0].transform.position;
        Play("wait 0.1");
        Assert.All(boats, b => Assert.Equal("dead", b.GetComponent<Animator>().lastTrigger));
        Play("wait 0.8");
        Assert.All(boats, b => Assert.True(b == null));
        Assert.Equal(0, Game._score);
        Assert.Equal(0, Game.SaveBoat);
    }

    [Fact]
    public void PauseStopsPlayUntilACountdownAndExitShowsTheStartScreen()
    {
        StartGame();
        Play("click n11");
        Assert.Equal(new[] { "zhandou_com", "zanting_com" }, Shown());
        Vector3 at = Tagged("enemyBoat")[0].transform.position;
        Play("wait 1");
        Assert.Equal(at, Tagged("enemyBoat")[0].transform.position);
        // n6 on the pause screen resumes through the same countdown as at the start: not running
        // after 2.8 s, running by 3.1 s.
        Play("click n6", "wait 2.8");
        Assert.False(Game._running);
        Play("wait 0.3");
        Assert.True(Game._running);
        Play("click n11", "click n8");
        Assert.Equal("shezhi_com", Shown().Last());
        Play("click n2", "click n2", "wait 3.1");
        Assert.Equal(new[] { "zhandou_com" }, Shown());
        Assert.True(Game._running);
        // n3 on the pause screen leaves the battle, shows only the start screen and stops play.
        Play("click n11", "click n3");
        Assert.Equal(new[] { "kaishi" }, Shown());
        Assert.False(Game._running);
    }

    [Fact]
    public void SettingsToggleSoundAndMusic()
    {
        Play("wait 2", "click n2");
        GButton sound = Screen("shezhi_com").GetChild("n5").asButton, music = Screen("shezhi_com").GetChild("n6").asButton;
        Assert.True(sound.selected && music.selected);
        Play("click n6");
        // Unchecking n6 sets the music volume to 0, one of the only two values the volumes take.
        Assert.Equal(0, Music().volume);
        Assert.False(music.selected);
        Play("click n5", "click n2");
        StartGame();
        Play("tap");
        // The earlier n5 click silenced effects, so the fire sound prints at volume 0.
        Assert.Contains("sound: fire at volume 0", _out.ToString());
        // Settings reopened from the pause screen with n11 and then n8; clicking both checks sets
        // both volumes back to 1.
        Play("click n11", "click n8", "click n5", "click n6");
        Assert.Equal(1, AudioSystem.SoundVolum);
        Assert.Equal(1, Music().volume);
        Assert.True(sound.selected && music.selected);
    }

    [Fact]
    public void GameOverCountsTheScoreUpKeepsTheBestAndRestarts()
    {
        StartGame();
        // Sinking one boat makes the final score nonzero, which a fresh best score of 0 cannot
        // beat.
        Hit(Tagged("enemyBoat")[0]);
        WaitFor(() => Game._isOver);
        // One more frame after _isOver, before the game-over window is read.
        Engine.Step(1 / 30f);
        GComponent over = Screen("game over_com");
        Assert.Equal("0", over.GetChild("n8").text);
        // n8 starts at 0 and counts up; n11 appears only once the count has finished.
        Assert.False(over.GetChild("n11").visible);
        WaitFor(() => over.GetChild("n11").visible);
        string score = Game._score.ToString();
        Assert.NotEqual("0", score);
        // n8 and n9 both end on the final score, a new best, so n10 shows, n6 hides and the best
        // is saved under Leisland_BestScore.
        Assert.Equal(new[] { score, score }, new[] { "n8", "n9" }.Select(n => over.GetChild(n).text));
        Assert.True(over.GetChild("n10").visible);
        Assert.False(over.GetChild("n6").visible);
        Assert.Equal(Game._score, PlayerPrefs.GetInt("Leisland_BestScore"));
        Assert.Contains("ad: an ad was shown", _out.ToString());
        // n11 on the game-over screen restarts the battle with three lives, and play resumes after
        // the countdown.
        Play("click n11");
        Assert.Equal(new[] { "zhandou_com" }, Shown());
        Assert.Equal(3f, Game._life);
        WaitFor(() => Game._running);
    }

    [Fact]
    public void ALowerScoreKeepsTheBestScore()
    {
        PlayerPrefs.SetInt("Leisland_BestScore", 50);
        StartGame();
        // GameOver is called directly with a score of 0, below the stored best of 50.
        Game.GameOver();
        Play("wait 0.2");
        GComponent over = Screen("game over_com");
        Assert.Equal("50", over.GetChild("n9").text);
        Assert.True(over.GetChild("n6").visible);
        Assert.False(over.GetChild("n10").visible);
        Assert.Equal(50, PlayerPrefs.GetInt("Leisland_BestScore"));
    }

    [Fact]
    public void BoatLanesScoreByHeightKeepTheirSideUntilEmptyAndNeverRepeat()
    {
        BoatSpawn spawn = Game._boatSpawn;
        // GetDepthByY gives 11 for y = -1, 2 for y = 3.5 and 1 for y = 0.2.
        Assert.Equal(new[] { 11, 2, 1 }, new[] { -1f, 3.5f, 0.2f }.Select(spawn.GetDepthByY));
        float last = float.NaN;
        HashSet<(float, float)> sidesSeen = new HashSet<(float, float)>();
        SortedDictionary<float, int> scores = new SortedDictionary<float, int>();
        // Six rounds of 20 spawns: no two spawns in a row share a lane, a lane keeps its x side
        // while it holds boats, and DeleteBoatByY on every lane clears them before the next round.
        for (int round = 0; round < 6; round++)
        {
            Dictionary<float, float> side = new Dictionary<float, float>();
            List<float> lanes = new List<float>();
            for (int i = 0; i < 20; i++)
            {
                spawn.Spawn();
                Vector3 p = Engine.scene.Last().transform.position;
                Assert.NotEqual(last, p.y);
                Assert.Equal(side.GetValueOrDefault(p.y, p.x), p.x);
                scores[p.y] = Engine.scene.Last().GetComponent<BoatBehav>()._score;
                side[last = p.y] = p.x;
                sidesSeen.Add((p.y, p.x));
                lanes.Add(p.y);
            }
            lanes.ForEach(spawn.DeleteBoatByY);
        }
        // More than 10 distinct (lane, side) pairs across all rounds, so lanes do change sides
        // between rounds.
        Assert.True(sidesSeen.Count > 10);
        // SortedDictionary orders by y, so ten lanes were seen and their scores rise from 1 in the
        // lowest to 6 in the highest.
        Assert.Equal(new[] { 1, 2, 2, 3, 3, 4, 4, 5, 5, 6 }, scores.Values);
    }

    [Fact]
    public void TheGameStartsPausesAndResumesOnlyFromTheRightState()
    {
        StartGame();
        Game._score = 5;
        // Calling GameStart again mid-game keeps the score, and GameResume while running starts no
        // countdown; only after GamePause does GameResume start one.
        Game.GameStart();
        Assert.Equal(5, Game._score);
        Game.GameResume();
        Assert.False(Game._countDowning);
        Game.GamePause();
        Assert.False(Game._running);
        Game.GameResume();
        Assert.True(Game._countDowning);
    }

    [Fact]
    public void ALifeReturnsAfterTenSecondsAndTheGameEndsOnTheLastLifeOrTheTenthBoat()
    {
        Game.GameStart();
        Game._running = true;
        Game.Hitted();
        // With deltaTime set to 1, each Update is one second: after a hit, ten Updates still leave
        // 2 lives and the eleventh restores the third.
        Time.deltaTime = 1;
        for (int i = 0; i < 10; i++)
            Game.Update();
        Assert.Equal(2f, Game._life);
        Game.Update();
        Assert.Equal(3f, Game._life);
        Game.Hitted();
        Game.Hitted();
        Assert.False(Game._isOver);
        // From three lives, the third hit ends the game and stops it running.
        Game.Hitted();
        Assert.True(Game._isOver && !Game._running);
        Game.GameStart();
        for (int i = 0; i < 9; i++)
            Game.AddSaveBoat();
        Assert.False(Game._isOver);
        // Nine AddSaveBoat calls leave the game going, and the tenth ends it.
        Game.AddSaveBoat();
        Assert.True(Game._isOver);
    }

    [Fact]
    public void ASecondTapDuringTheDelayFiresNothing()
    {
        StartGame();
        // The second tap comes before the first torpedo appears, so it fires nothing and costs no
        // torpedo.
        Play("tap", "tap", "wait 0.3");
        Assert.Single(Tagged("bomb"));
        Assert.Equal(2, Game._player.BombCount);
        Play("wait 1.5");
        // About 1.87 s after the first tap, CoolDown reads 0.5 to one decimal.
        Assert.Equal(0.5f, Game._player.CoolDown, 1);
    }

    [Fact]
    public void UIManagerKeepsOneWindowAScreenAndOnlyShowHidesTheRest()
    {
        UIManager ui = UIManager.getInstance();
        ui.Show(new SettingWindow(), "zhandou", "shezhi_com");
        GComponent settings = Screen("shezhi_com");
        ui.Show(new SettingWindow(), "zhandou", "shezhi_com");
        Assert.Same(settings, Screen("shezhi_com"));
        // Two windows: the logo screen from boot and the single settings window, whose content the
        // second Show reuses.
        Assert.Equal(2, ui.windows.Count);
        ui.OnlyShow(new MainUI(), "zhandou", "kaishi");
        Assert.Equal(new[] { "kaishi" }, Shown());
    }

    [Fact]
    public void TheScorePoolReusesReturnedLabels()
    {
        GComponent hud = new GComponent();
        GComponent label = ComponentPool.GetFromPool(hud, "zhandou", "fenshu_com");
        ComponentPool.ReturnToPool(label);
        Assert.Empty(hud.children);
        // A returned label leaves its parent and is handed out again; the next request finds the
        // pool empty and builds a new label.
        Assert.Same(label, ComponentPool.GetFromPool(hud, "zhandou", "fenshu_com"));
        Assert.NotSame(label, ComponentPool.GetFromPool(hud, "zhandou", "fenshu_com"));
    }

    [Fact]
    public void TimersStartedFromACallbackRunOnALaterFrame()
    {
        List<string> log = new List<string>();
        new Timer().Start(0.1f, () => { log.Add("a"); new Timer().Start(0.1f, () => log.Add("b")); });
        new Timer().Start(0.1f, arg => log.Add((string)arg), "c");
        Time.deltaTime = 0.1f;
        // 0.1 minus a deltaTime of 0.1 reaches 0, so both first timers are due, and a then c run
        // in start order; b, started inside a's callback, waits for the next Update.
        TimerManager.Update();
        Assert.Equal(new[] { "a", "c" }, log);
        TimerManager.Update();
        Assert.Equal(new[] { "a", "c", "b" }, log);
    }
}
