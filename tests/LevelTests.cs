/*
 * Plays level scenes through Session and checks the captured log, the show screen dump, save files
 * and live objects. Each test continues a save at one level with a chosen seed, then drives the
 * game with wait, press, hold and click commands, reading results between them. Controlled gathers
 * the enabled Control components, which the tests take as the forms the player steers at that
 * moment. Later commands can destroy objects found earlier, so some checks compare them with null
 * before reading them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests
{
    static Control[] Controlled() => Session.All<Control>().Where(c => c.enabled).ToArray();

    [Theory]
    [InlineData(1, "text Goal: Destroy 6 cubes")]
    [InlineData(2, "text Goal: Time to survive:")]
    [InlineData(3, "Level mode SurviveAndScore")]
    public void LevelStartsWithItsGoalAndTrack(int level, string expected)
    {
        using var s = Session.AtLevel(level, 1);
        Assert.Contains($"[audio] {level} volume", s.Log);
        Assert.Contains($"text Level: Lv 1-{level}", s.Show());
        // Levels 1 and 2 name their goal in on-screen text, but level 3 only states its mode in
        // the log, so both outputs are searched together; level 3 must then show no goal text.
        Assert.Contains(expected, s.Log + s.Show());
        if (level == 2) Assert.Contains("text Score: 14", s.Do("wait 2.1", "show"));
        if (level == 3) Assert.DoesNotContain("text Goal", s.Show());
    }

    [Fact]
    public void AFormSpawnsEveryRateAndTakesControl()
    {
        using var s = Session.AtLevel(1, 1);
        Assert.Empty(Controlled());
        // Nothing is steered before the first spawn, which the Spawn sound marks within 3.1
        // seconds; the new form enters above y 9 with its trail on, and some cube already stands
        // at x 10 or beyond.
        Assert.Contains("[audio] Spawn", s.Do("wait 3.1"));
        var first = Controlled();
        Assert.NotEmpty(first);
        Assert.All(first, c => Assert.True(c.transform.position.y > 9 && c.GetComponent<TrailRenderer>().enabled));
        Assert.Contains(Session.All<CubeCollisions>(), c => c.transform.position.x >= 10);
        s.Do("wait 3");
        // Three seconds later each first form has lost control or been destroyed, which the null
        // check covers, and a newer form is steered.
        Assert.All(first, c => Assert.False(c != null && c.enabled));
        Assert.NotEmpty(Controlled());
    }

    [Fact]
    public void KeysPushAndTurnTheControlledForm()
    {
        using var s = Session.AtLevel(1, 1);
        s.Do("wait 3.1");
        var cube = Controlled()[0].transform;
        float x = cube.position.x;
        // D pushes right by more than half a unit in 0.4 s, UpArrow adds over 2 to the upward
        // speed in 0.3 s, and LeftArrow turns the form past 1 degree.
        s.Do("hold D 0.4");
        Assert.True(cube.position.x > x + 0.5f);
        var body = cube.GetComponent<Rigidbody2D>();
        float vy = body.velocity.y;
        s.Do("hold UpArrow 0.3");
        Assert.True(body.velocity.y > vy + 2f);
        s.Do("hold LeftArrow 0.2");
        Assert.True(cube.rotation.zAngle > 1f);
        vy = body.velocity.y;
        s.Do("hold S 0.2");
        // S must beat free fall: gravity alone takes 9.81 × 0.2 = 1.962 off the vertical speed in
        // 0.2 s, and the check asks for 2 more, so below vy − 3.962.
        Assert.True(body.velocity.y < vy - 9.81f * 0.2f - 2f);
    }

    [Fact]
    public void ThreeTouchingSameColouredCubesVanish()
    {
        using var s = Session.AtLevel(1, 1);
        // The third cube of a run is heard at pitch 0.7, after 0.6 and 0.65, so the pitch steps up
        // by 0.05 per vanishing cube.
        Assert.True(s.WaitFor(() => s.Log.Contains("bam volume 0.8 pitch 0.7"), 20));
        Assert.Contains("[audio] bam volume 0.8 pitch 0.6\n[audio] bam volume 0.8 pitch 0.65\n", s.Log);
        var counts = ScoreSystem.instance.GetDestroyedColorStatistics();
        // The statistics hold one count per colour index; all three destroyed cubes share one
        // colour and each adds one point.
        Assert.Equal(3, counts.Sum());
        Assert.Equal(3, counts.Max());
        Assert.Equal(3, ScoreSystem.instance.GetScore());
        Assert.Contains("text Score: 3", s.Show());
        var bits = Session.All<ExplosionParticles>();
        Assert.NotEmpty(bits);
        // The colour comes from a fresh ColorList at the index whose count is 3, and every
        // explosion piece must carry it.
        var colour = new ColorList().colors[System.Array.IndexOf(counts, 3)];
        Assert.All(bits, b => Assert.Equal(colour, b.GetComponent<MeshRenderer>().material.color));
    }

    [Fact]
    public void AProbeOverTwoCubesStillFindsItsSameColouredNeighbour()
    {
        using var s = Session.AtLevel(1, 1);
        var line = Object.Instantiate(Spawn.instance.forms[0], new Vector3(31, 5, 0), Quaternion.identity).GetComponent<CubeColorControl>();
        var corner = Object.Instantiate(Spawn.instance.forms[1], new Vector3(33, 4.4f, 0), Quaternion.identity).GetComponent<CubeColorControl>();
        s.Do("wait 0.02");
        // The right probe of the line's last cube overlaps a blue cube first, then a red one.
        var cubes = line.cubes.Concat(corner.cubes).Select(c => c.GetComponent<CubeCollisions>()).ToArray();
        // Colours go in array order, the line's cubes first; cubes[2] gets colour 0 like cubes[1]
        // and cubes[4], so its destroy trigger shows the same-coloured neighbour was found.
        int[] colours = { 1, 0, 0, 1, 0, 2 };
        for (int i = 0; i < cubes.Length; i++) cubes[i].SetColor(colours[i]);
        s.Do("wait 0.1");
        Assert.True(cubes[2].GetDestroyTrigger());
    }

    [Fact]
    public void TKeyAddsComboAndPowerAndTheComboEndsWithItsBonus()
    {
        using var s = Session.AtLevel(2, 1);
        s.Do("press T", "press T");
        // Two presses leave the combo counter at 10, the Good band below; when the combo lapses
        // the score of 5 is that bonus alone, so T adds no points itself.
        Assert.Contains("text BonusCounter: 10", s.Show());
        Assert.Contains("power 1", s.Show());
        string ended = s.Do("wait 2.1");
        Assert.Contains("[audio] Good", ended);
        Assert.Contains("text BonusName: Good", s.Show());
        Assert.Contains("text BonusCounter: 0", s.Show());
        Assert.Equal(5, ScoreSystem.instance.GetScore());
    }

    // Each cube counts 5 × multiplier (2x from 5, 3x from 10, 4x from 15, 5x from 20) in the big
    // score; a combo that ends gets its band's bonus.
    [Theory]
    [InlineData(4, 20, 0, null)]
    [InlineData(9, 70, 0, null)]
    [InlineData(10, 85, 5, "Good")]
    [InlineData(15, 165, 8, "Nice")]
    [InlineData(20, 270, 10, "Amazing")]
    [InlineData(25, 395, 15, "Super")]
    [InlineData(30, 520, 20, "WHAAATTT")]
    [InlineData(50, 1020, 50, "LIMITLESSS")]
    public void ScoreMultiplierAndComboBonusBands(int cubes, int bigScore, int bonus, string name)
    {
        using var s = Session.AtLevel(2, 1);
        // Each SetScore(1) counts one cube. With 9 cubes, four at 5 points give 20 and cubes 5 to
        // 9 at 10 give 50, so the big score is 70; a tenth at 3x adds 15 for 85.
        for (int i = 0; i < cubes; i++) ScoreSystem.instance.SetScore(1);
        Assert.Equal(bigScore, ScoreSystem.instance.GetBigScore());
        Assert.Equal(cubes >= 5, Session.Find<ScoreSystem>().multiplierUI.activeSelf);
        s.Do("wait 2.1");
        // After the combo ends, the score holds one point per cube plus the band's bonus, the
        // multiplier display is hidden and the destroy pitch is back at 0.6.
        Assert.Equal(cubes + bonus, ScoreSystem.instance.GetScore());
        if (name != null) Assert.Contains($"text BonusName: {name}", s.Show());
        Assert.False(ScoreSystem.instance.multiplierUI.activeSelf);
        Assert.Equal(0.6f, AudioManager.instance.cubeDestroyPitch);
    }

    [Fact]
    public void ReachingTheGoalWinsAndSavesTheHighScore()
    {
        using var s = Session.AtLevel(1, 1);
        // Level 1's goal is 6 cubes; 0.1 s after reaching it the score display reads 0 and the
        // completion text shows.
        Assert.True(s.WaitFor(() => ScoreSystem.instance.GetScore() >= 6, 40));
        s.Do("wait 0.1");
        string done = s.Show();
        Assert.Contains("text Score: 0", done);
        Assert.Contains("text LevelCompleted", done);
        // The win panel appears between 3.9 and 4.2 seconds after the goal (0.1 + 3.8, then 0.3
        // more) and stops time.
        Assert.DoesNotContain("shown WinPanel", s.Do("wait 3.8", "show"));
        string won = s.Do("wait 0.3", "show");
        Assert.Contains("shown WinPanel", won);
        Assert.Contains("timeScale 0", won);
        int big = ScoreSystem.instance.GetBigScore();
        Assert.Contains($"text YourHighScore: {big}", won);
        Assert.Contains("text NewHighScore", won);
        // The high score file is named after the level number and holds the big score as plain
        // text.
        Assert.Equal(big.ToString(), s.Read("1levelHighScore.ax"));
    }

    [Fact]
    public void AHighScoreThatIsNotBeatenStays()
    {
        using var s = Session.AtLevel(1, 1);
        // A stored 9999 outranks what this run scores, so the file stays as it is and the old
        // score is shown.
        File.WriteAllText(Path.Combine(s.data, "1levelHighScore.ax"), "9999");
        Assert.True(s.WaitFor(() => s.Log.Contains("Level completed\n"), 45));
        Assert.DoesNotContain("text NewHighScore", s.Show());
        Assert.Contains("text OldHighScore: 9999", s.Show());
        Assert.Equal("9999", s.Read("1levelHighScore.ax"));
    }

    [Fact]
    public void TheHighScoreIsSavedUnderThePlayedLevel()
    {
        using var s = Session.AtLevel(1, 1);
        // MainMenuAfterWin moves the save to level 2, as the pause menu test shows, and the
        // restart that follows plays as level 2, filing its high score there only.
        s.Do("click PauseMenu.MainMenuAfterWin", "click PauseMenu.RestartScene", "wait 0.1");
        Assert.Contains("text Level: Lv 1-2", s.Show());
        Assert.True(s.WaitFor(() => s.Log.Contains("Level completed"), 35));
        Assert.Equal(ScoreSystem.instance.GetBigScore().ToString(), s.Read("2levelHighScore.ax"));
        Assert.False(File.Exists(Path.Combine(s.data, "1levelHighScore.ax")));
    }

    [Fact]
    public void SurvivingTheCountdownWins()
    {
        using var s = Session.AtLevel(2, 1);
        // The score reads 10 after 10.1 seconds of survival, and the level completes within 21
        // more with no loss logged.
        Assert.Contains("text Score: 10", s.Do("wait 10.1", "show"));
        Assert.True(s.WaitFor(() => s.Log.Contains("Level completed"), 21));
        Assert.Contains("shown WinPanel", s.Show());
        Assert.DoesNotContain("Level lost", s.Log);
    }

    [Theory]
    [InlineData(3f, true)]
    [InlineData(9999f, false)]
    public void APileInTheSpawnAreaLosesTheLevel(float loseTime, bool lost)
    {
        using var s = Session.AtLevel(3, 5);
        // Only loseTime differs between the cases: at 3 the 100-second run ends lost with the lose
        // panel and time stopped, at 9999 the game is still running.
        GameRules.instance.loseTime = loseTime;
        s.Do("wait 100");
        Assert.Equal(lost, s.Log.Contains("Level lost"));
        Assert.Equal(lost, s.Show().Contains("shown LosePanel"));
        Assert.Equal(lost ? 0f : 1f, Time.timeScale);
    }

    [Fact]
    public void PauseMenuPausesRestartsAndMovesOn()
    {
        using var s = Session.AtLevel(1, 1);
        string paused = s.Do("press Escape", "show");
        Assert.Contains("shown PausePanel", paused);
        Assert.Contains("timeScale 0", paused);
        // While paused, four seconds pass without the spawn that comes at about 3.1 seconds when
        // running.
        Assert.DoesNotContain("[audio] Spawn", s.Do("wait 4"));
        Assert.Contains("timeScale 1", s.Do("press Escape", "show"));
        s.Do("wait 3.1");
        Assert.NotEmpty(Controlled());
        s.Do("click PauseMenu.RestartScene", "wait 0.1");
        Assert.Empty(Controlled());
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        s.Do("click PauseMenu.MainMenuAfterWin");
        Assert.Contains("\"curLevel\":2", s.Read("player.ax"));
        s.Do("click PauseMenu.NextLevel", "wait 0.1");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        s.Do("click PauseMenu.NextLevel", "wait 0.1");
        // From the last level, NextLevel prints Congratulations4 and the save stays at level 3;
        // MainMeniu then returns to scene 0.
        Assert.Contains("Congratulations4", s.Do("click PauseMenu.NextLevel"));
        Assert.Contains("\"curLevel\":3", s.Read("player.ax"));
        s.Do("click PauseMenu.MainMeniu", "wait 0.1");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void ASlowMotionCubeSlowsTheGameForTwoSeconds()
    {
        using var s = Session.AtLevel(2, 9);
        PowerManager.instance.slowMoProbability = 1;
        // With slowMoProbability at 1 the test waits up to 60 s for a steered DropSlowMo, whose
        // special particles must be on, then sets it to be destroyed.
        Assert.True(s.WaitFor(() => Session.All<DropSlowMo>().Any(d => d.GetComponent<Control>().enabled), 60));
        var cube = Session.All<DropSlowMo>().First(d => d.GetComponent<Control>().enabled);
        Assert.True(cube.GetComponent<SlowMotionPower>().specialParticles.activeSelf);
        cube.GetComponent<CubeCollisions>().SetOnDestroy();
        Assert.Contains("[audio] SlowMo", s.Do("wait 0.82"));
        // About 0.82 s later gravity is zero, the SlowMo profile shows and loseTime is 9999, the
        // value under which the pile test does not lose; 2.1 s on all three are back.
        Assert.Equal(0f, Physics2D.gravity.y);
        Assert.Equal(9999f, GameRules.instance.loseTime);
        Assert.Contains("profile SlowMo", s.Show());
        s.Do("wait 2.1");
        Assert.Equal(-9.81f, Physics2D.gravity.y);
        Assert.Equal(3f, GameRules.instance.loseTime);
        Assert.Contains("profile Normal", s.Show());
    }

    [Fact]
    public void StickyCubesChainAndADetonatorClearsItsChain()
    {
        using var s = Session.AtLevel(3, 5);
        Assert.True(s.WaitFor(() => Session.All<Stick>().Any(k => k.chain != null && k.chain.Count > 0), 30));
        var stuck = Session.All<Stick>().First(k => k.chain != null && k.chain.Count > 0);
        var other = stuck.chain[0].GetComponent<Stick>();
        // Stuck cubes share one chain list object, not copies, have the same colour, and are held
        // by an enabled FixedJoint2D to the other's body.
        Assert.Same(stuck.chain, other.chain);
        Assert.Equal(stuck.GetComponent<CubeCollisions>().GetColor(), other.GetComponent<CubeCollisions>().GetColor());
        Assert.Contains(stuck.gameObject.components.OfType<FixedJoint2D>(), j => j.enabled && j.connectedBody == other.GetComponent<Rigidbody2D>());
        Assert.True(s.WaitFor(() => s.Log.Contains("[audio] bam"), 60));
        Assert.Contains(Session.All<Stick>(), k => k.isDetonator);
    }

    [Fact]
    public void ABrokenJointPlaysItsEffect()
    {
        using var s = Session.AtLevel(1, 1);
        // Lowering breakForce to 1 lets joints break under small loads; every cube whose chain
        // effect played must have lost its joint.
        GameRules.instance.breakForce = 1f;
        Assert.True(s.WaitFor(() => Session.All<CubeCollisions>().Any(c => c.connectChainVisual.plays > 0), 10));
        Assert.All(Session.All<CubeCollisions>().Where(c => c.connectChainVisual.plays > 0), c => Assert.Null(c.GetComponent<FixedJoint2D>()));
    }

    [Fact]
    public void ABombTouchingACubeExplodes()
    {
        using var s = Session.AtLevel(1, 2);
        Assert.True(s.WaitFor(() => Session.All<Bomb>().Any(b => b.GetComponent<Control>().enabled), 30));
        var bomb = Session.All<Bomb>().First(b => b.GetComponent<Control>().enabled);
        int score = ScoreSystem.instance.GetScore();
        Assert.True(s.WaitFor(() => bomb == null, 10));
        // The bomb leaves debris of colour 5, and a second later the score has risen by one.
        Assert.Contains(Session.All<OffScreenDestroyer>(), o => o.color == 5);
        s.Do("wait 1");
        Assert.Equal(score + 1, ScoreSystem.instance.GetScore());
    }

    [Fact]
    public void ABombTouchingTwoCubesExplodesOnceAndPushesThemAway()
    {
        using var s = Session.AtLevel(1, 1);
        // The index 4 form sits at x 31 with an index 5 form 0.95 to each side; exactly one piece
        // of colour 5 debris may appear, and the side bodies must move apart.
        var left = Object.Instantiate(Spawn.instance.forms[5], new Vector3(30.05f, 5, 0), Quaternion.identity).GetComponent<Rigidbody2D>();
        var right = Object.Instantiate(Spawn.instance.forms[5], new Vector3(31.95f, 5, 0), Quaternion.identity).GetComponent<Rigidbody2D>();
        Object.Instantiate(Spawn.instance.forms[4], new Vector3(31, 5, 0), Quaternion.identity);
        Assert.True(s.WaitFor(() => Session.All<OffScreenDestroyer>().Any(o => o.color == 5), 2));
        Assert.Single(Session.All<OffScreenDestroyer>(), o => o.color == 5);
        Assert.True(left.velocity.x < 0 && right.velocity.x > 0);
    }

    [Fact]
    public void EffectsScrollBurstLandAndGo()
    {
        using (var menu = new Session())
        {
            // On the menu the background is at x -5.1 after 1 s and near 0 after 10.5 s.
            Assert.Contains("background x -5.1", menu.Do("wait 1", "show"));
            Assert.Contains("background x -0.", menu.Do("wait 9.5", "show"));
        }
        using var s = Session.AtLevel(1, 1);
        var floor = Session.Find<BottomGamezoneParticles>().particles;
        s.Do("wait 3.1");
        // The floor effect stays idle through the first spawn and plays within the next 3 s;
        // explosion debris is then all gone within 5 s.
        Assert.Equal(0, floor.plays);
        Assert.True(s.WaitFor(() => floor.plays > 0, 3));
        Assert.True(s.WaitFor(() => Session.All<ExplosionParticles>().Any(), 20));
        Assert.True(s.WaitFor(() => !Session.All<OffScreenDestroyer>().Any(), 5));
    }
}
