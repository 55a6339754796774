/*
 * Opens the full scene at chosen levels through Game.Open and checks GameManager's results. These
 * are the stage text, the chain of patterns under PatternPosition, the finish placement, and which
 * groups survive. They also cover the ranking, the progress bar, pause and exit, skip and restart,
 * and the saved level. Each Game.Open clears PlayerPrefs first, so tests don't share saved
 * progress.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// GameManager's jobs on the example's scene.
public class GameManagerTests
{
    /// <summary>
    /// Starts at PatternPosition's first child and follows each pattern's END. If END has a child,
    /// that child is the next pattern; an END with none ends the walk. So two linked patterns give
    /// two names.
    /// </summary>
    static List<string> Chain()
    {
        List<string> names = new List<string>();
        for (Transform t = GameObject.Find("PatternPosition").transform.GetChild(0); t != null; t = t.Find("END").childCount > 0 ? t.Find("END").GetChild(0) : null)
        {
            names.Add(t.name);
        }
        return names;
    }

    /// <summary>
    /// Level 0 saves no LevelNo, so it shows what the game opens on with nothing saved. Both cases
    /// expect one pattern, and thus the finish at that pattern's END, z 40.
    /// </summary>
    [Theory]
    [InlineData(0, "01", "Pattern 0")]
    [InlineData(2, "02", "Pattern 1")]
    public void FirstLevelsBuildTheirOwnPatternWithTheEnemiesOff(int level, string stage, string pattern)
    {
        Game.Open(level);

        Assert.Equal(stage, Game.Text("Stage"));
        Assert.Equal(new[] { pattern }, Chain());
        Assert.Equal(40f, GameObject.Find("FinishLine").transform.position.z);
        Assert.Null(GameObject.Find("Enemies"));
        Assert.Null(GameObject.Find("ChasedEnemies"));
    }

    [Fact]
    public void LaterLevelsChainRandomPatternsNamedEnemiesAndChasersOnTheBlocks()
    {
        Game.Open(3);
        List<string> chain = Chain();

        Assert.Equal("03", Game.Text("Stage"));
        Assert.Equal(2, chain.Count);
        Assert.All(chain, n => Assert.Contains(n, new[] { "Pattern 2", "Pattern 3" }));
        // Two patterns of 40 each put the finish at z 80.
        Assert.Equal(80f, GameObject.Find("FinishLine").transform.position.z);
        // Every live enemy's Name text (Label is child 2, Name is its child 1) must have been
        // filled in.
        Assert.All(Object.FindObjectsOfType<Enemy>(), e => Assert.NotEqual("", e.transform.GetChild(2).GetChild(1).GetComponent<UnityEngine.UI.Text>().text));
        Assert.Null(GameObject.Find("Chased 1"));

        // A few frames later Chased 1 is expected at Block 1's spot, x 6 and z 22, to whole units.
        Game.Frames(5);
        Vector3 spot = GameObject.Find("Blocks").transform.GetChild(0).GetChild(0).position;
        Assert.Equal(spot.x, GameObject.Find("Chased 1").transform.position.x, 0);
        Assert.Equal(spot.z, GameObject.Find("Chased 1").transform.position.z, 0);

        Game.Open(10);
        Assert.Equal(3, Chain().Count);
    }

    [Fact]
    public void ALostLevelRebuildsTheSameChain()
    {
        Game.Open(5);
        List<string> chain = Chain();
        List<int> numbers = GameManager.patternNum.ToList();
        for (int i = 0; i < 10; i++)
        {
            // With lost set, the saved patternNum is reused, so the rebuilt chain must match all
            // ten times.
            Game.Open(5, lost: true);
            Assert.Equal(chain, Chain());
            Assert.Equal(numbers, GameManager.patternNum);
        }
    }

    [Fact]
    public void TheLastLevelShowsTheGameComplete()
    {
        Game.Open(101);
        Assert.NotNull(GameObject.Find("CompleteGamePanel"));
        Assert.Null(GameObject.Find("PlayButton"));
    }

    [Fact]
    public void RacersStayStillUntilThePlayButton()
    {
        Game.Open(3);
        GameObject player = GameObject.Find("Player");
        Enemy[] enemies = Object.FindObjectsOfType<Enemy>();
        Game.Frames(30);
        Assert.Equal(2f, player.transform.position.z);
        Assert.All(enemies, e => Assert.Equal(2f, e.transform.position.z));

        // The string "true" works because the stub's SendMessage converts it to the method's
        // parameter type.
        Game.Click("GameManager", "OffScripts", "true");
        Game.Frames(30);
        Assert.True(player.transform.position.z > 3);
        Assert.All(enemies, e => Assert.True(e.transform.position.z > 3));
    }

    [Fact]
    public void RankingEverySecondPutsTheCrownOnTheLeaderAndCountsPlacesLost()
    {
        Game.Open(3);
        GameObject player = GameObject.Find("Player");
        Enemy leader = Object.FindObjectOfType<Enemy>();
        // With the player at z 70 and one enemy at z 75, the player ranks second and the crown
        // goes to that enemy.
        player.transform.position = new Vector3(0, 0.5f, 70);
        leader.transform.position = new Vector3(0, 0.5f, 75);
        Game.Frames(50);

        Assert.Equal("2 名次", Game.Text("Position"));
        Assert.False(player.transform.GetChild(0).GetChild(0).gameObject.activeSelf);
        Assert.Equal("1 名次", leader.transform.GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(leader.transform.GetChild(0).GetChild(0).gameObject.activeSelf);

        // One lost place is added to the computed rank, so second becomes third.
        GameManager.PositionsLost = 1;
        Game.Frames(50);
        Assert.Equal("3 名次", Game.Text("Position"));
    }

    [Fact]
    public void ProgressBarFillsWithTheWayRun()
    {
        Game.Open(1);
        GameObject.Find("Player").transform.position = new Vector3(0, 0.5f, 21);
        Game.Frames(26);
        // 0.5 matches the share of the way run from the start at z 2 to the finish at z 40: (21 -
        // 2) / (40 - 2).
        Assert.Equal(0.5f, GameObject.Find("Progress").GetComponent<UnityEngine.UI.Image>().fillAmount, 2);
    }

    [Fact]
    public void PauseResumeAndExit()
    {
        Game.Open(1);
        Game.Click("GameManager", "Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        Assert.NotNull(GameObject.Find("PausePanel"));

        Game.Click("GameManager", "Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.Null(GameObject.Find("PausePanel"));

        // Exit from the paused state must undo the pause. Both Pause clicks reach Android as
        // ShowPause before the exit call.
        Game.Click("GameManager", "Pause");
        Game.Click("GameManager", "Exit");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.Equal(new[] { "ShowPause", "ShowPause", "U3DToAndroidExit" }, AndroidJavaObject.calls);
    }

    [Fact]
    public void SkipGoesToTheNextLevelOnItsRewardAndRestartKeepsTheLevel()
    {
        GameManager first = Game.Open(4);
        // Skip only asks Android for the video; the level changes only when Skip_CallBack arrives.
        Game.Click("GameManager", "Skip");
        Assert.Equal(new[] { "SkipVideo" }, AndroidJavaObject.calls);
        Assert.Equal(4, PlayerPrefs.GetInt("LevelNo"));

        Game.Click("GameManager", "Skip_CallBack");
        Game.Frames(1);
        // The level is reloaded, so the old GameManager is gone and a new one shows stage 05.
        Assert.True(first == null);
        Assert.Equal("05", Game.Text("Stage"));

        Game.Click("GameManager", "Restart");
        Game.Frames(1);
        Assert.Equal("05", Game.Text("Stage"));
    }

    [Fact]
    public void KeyADuringPlayKeepsTheSavedProgress()
    {
        Game.Open(7);
        Engine.Press(KeyCode.A);
        Game.Frames(1);
        Assert.Equal(7, PlayerPrefs.GetInt("LevelNo"));
    }
}
