/*
 * Plays the full scene after the race is started and checks the rules the racers follow. These
 * cover running and jumping gaps, jumping or climbing walls, wall running, obstacle speed-ups, fog
 * respawn, dressing the player, enemy speed-up, the camera, and the finish. Most tests drop a box
 * a measured distance ahead with Scene.Box, or move a racer, so that a single rule fires within a
 * frame or two.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The racers, the camera and the finish, on the example's scene with objects put where a rule fires.
public class RaceTests
{
    /// <summary>
    /// Clicking OffScripts with "true" is what sets the racers moving.
    /// </summary>
    static GameObject Play(int level)
    {
        Game.Open(level);
        Game.Click("GameManager", "OffScripts", "true");
        return GameObject.Find("Player");
    }

    /// <summary>
    /// Compares only x and z, within 0.5, so the respawn height doesn't matter.
    /// </summary>
    static void Near(Vector3 expected, Component racer) =>
        Assert.True(Vector2.Distance(new Vector2(expected.x, expected.z), new Vector2(racer.transform.position.x, racer.transform.position.z)) < 0.5f);

    /// <summary>
    /// "Enemy" takes the first live Enemy, so it is used only on levels where enemies are built.
    /// </summary>
    static GameObject Racer(string name) => name == "Player" ? GameObject.Find("Player") : Object.FindObjectOfType<Enemy>().gameObject;

    [Fact]
    public void PlayerRunsTheRoofAndJumpsTheGap()
    {
        GameObject player = Play(1);
        Game.Frames(20);
        Assert.True(player.transform.position.z > 3);
        Assert.True(player.GetComponent<Player>().Run.isPlaying);
        Assert.False(Game.Animator(player).GetBool("Jump"));

        // By now the player has crossed the gap at z 16 to 20. A collider 1 high standing on a
        // roof top at y 0 puts the racer at y 0.5.
        Game.Frames(130);
        Assert.True(Game.Animator(player).GetBool("Jump"));
        Assert.True(player.transform.position.z > 21);
        Assert.Equal(0.5f, player.transform.position.y, 1);
    }

    [Theory]
    [InlineData(1, "Player", 2f, "Jump")]
    [InlineData(1, "Player", 0.4f, "Climb")]
    [InlineData(3, "Enemy", 2f, "Jump")]
    [InlineData(3, "Enemy", 0.4f, "Climb")]
    public void ABuildingAheadIsJumpedOrClimbedByItsDistance(int level, string racerName, float distance, string move)
    {
        Play(level);
        GameObject racer = Racer(racerName);
        // The wall is 1 deep with its centre at distance + 0.5, so its near face is exactly
        // distance ahead; it spans y 0 to 3. A 2 gap expects a jump and a 0.4 gap a climb, and
        // Climb must be set only for the climb.
        Scene.Box("Building Wall", GameObject.Find("Level"), 0, 1.5f, racer.transform.position.z + distance + 0.5f, 20, 3, 1);
        Game.Frames(1);

        Assert.True(Game.Animator(racer).GetBool(move));
        Assert.Equal(move == "Climb", Game.Animator(racer).GetBool("Climb"));
    }

    [Theory]
    [InlineData(1, "Wall Run R")]
    [InlineData(-1, "Wall Run L")]
    public void PlayerWallRunsBesideABuildingAndJumpsOff(int side, string run)
    {
        GameObject player = Play(1);
        // A wall 1 wide at x ±1.3 has its inner face at ±0.8. Centred 4 ahead and 10 long, it runs
        // from 1 behind to 9 ahead of the player.
        GameObject wall = Scene.Box("Building Side", GameObject.Find("Level"), side * 1.3f, 1, player.transform.position.z + 4, 1, 3, 10);
        Game.Frames(1);
        Assert.True(Game.Animator(player).GetBool(run));
        Assert.True(Game.Animator(player).GetBool("On Air"));

        Object.Destroy(wall);
        Game.Frames(2);
        Assert.False(Game.Animator(player).GetBool(run));
    }

    [Theory]
    [InlineData("Slide", 12, 3f)]
    [InlineData("MeshCollider", 13, 5f)]
    [InlineData("JumpBoost", 11, 1.5f)]
    [InlineData("billboard_mesh", 0, -0.5f)]
    public void ObstaclesRaiseThePlayersSpeed(string name, int layer, float distance)
    {
        GameObject player = Play(1);
        Scene.Box(name, GameObject.Find("Level"), 0, 0.5f, player.transform.position.z + distance + 0.5f, 20, 1, 1, true, layer);
        Game.Frames(1);
        Assert.Equal(3f, Game.Animator(player).GetFloat("Move"));
    }

    [Theory]
    [InlineData(1, "Player")]
    [InlineData(3, "Enemy")]
    public void ARacerInTheAirWhereTheFogEndsRunsOn(int level, string racerName)
    {
        Play(level);
        GameObject racer = Racer(racerName);
        // The fog's far end, centre plus 500, is moved to z 17.5, just past a racer in the air at
        // z 17, which must still keep moving forward.
        GameObject.Find("VerticalFog").transform.position = new Vector3(0, -8, 17.5f - 500);
        racer.transform.position = new Vector3(racer.transform.position.x, 0.5f, 17);
        Game.Animator(racer).SetBool("On Air", true);
        Game.Frames(2);
        Assert.True(racer.transform.position.z > 17);
    }

    [Fact]
    public void TheObstacleOnPattern3sRaisedRoofIsInTheWay()
    {
        // A lost level with patternNum {3} rebuilds Pattern 3 alone. A player at y 1.5 is standing
        // on its raised roof (top y 1), 5 short of the MeshCollider at z 31.
        Game.Open(3, lost: true, prefs: () => GameManager.patternNum = new System.Collections.Generic.List<int> { 3 });
        Game.Click("GameManager", "OffScripts", "true");
        GameObject player = GameObject.Find("Player");
        player.transform.position = new Vector3(0, 1.5f, 26);
        Game.Frames(1);
        Assert.Equal(3f, Game.Animator(player).GetFloat("Move"));
    }

    [Fact]
    public void FogOrAWallUnderLeftPutsThePlayerOnTheNearestRespawnPoint()
    {
        GameObject player = Play(1);
        // At y -7 the player's collider bottom, -7.5, touches the fog top. The nearest respawn
        // point is Point 2 at z 22.
        player.transform.position = new Vector3(0, -7, 18);
        Game.Frames(1);
        Near(new Vector3(0, 1, 22), player.transform);

        player.transform.position = new Vector3(0, 0.5f, 4);
        GameObject left = new GameObject("Left");
        // The wall belongs to a root object named "Left" and sits 0.8 to the side. The expected
        // respawn is Point 1 at z 2, nearer than Point 2.
        Scene.Box("Wall", left, 0.8f, 0.5f, 4, 0.2f, 3, 3);
        Game.Frames(1);
        Near(new Vector3(0, 1, 2), player.transform);
    }

    [Fact]
    public void PlayerPutsOnTheChosenCharacterAndBracelets()
    {
        Game.Open(1, prefs: () =>
        {
            PlayerPrefs.SetInt("Selected", 2);
            PlayerPrefs.SetInt("Selectedbrec", 1);
        });

        Transform model = GameObject.Find("Player").transform.GetChild(0);
        // The chosen character becomes Model's child 1 after the Crown, leaving two children. So
        // the scene's own Character must have been replaced, not added to.
        Assert.Equal(2, model.childCount);
        Player player = Object.FindObjectOfType<Player>();
        Assert.Equal("Character 2", model.GetChild(1).name);
        Assert.Equal("Bracelet 1", player.lefthand.transform.GetChild(0).name);
        Assert.Equal("Bracelet 1", player.righthand.transform.GetChild(0).name);
    }

    [Fact]
    public void EnemiesRunFasterEachLevelAndRespawnFromTheFog()
    {
        Play(3);
        Enemy enemy = Object.FindObjectOfType<Enemy>();
        Game.Frames(50);
        // After these frames the enemy's speed is expected 12 above the 550 it was built with.
        Assert.Equal(Scene.EnemySpeed + 12, enemy.Speed);
        Assert.True(enemy.transform.position.z > 3);

        enemy.transform.position = new Vector3(0, -7, 21);
        Game.Frames(1);
        Near(new Vector3(0, 1, 22), enemy);
    }

    [Fact]
    public void CameraFollowsThePlayer()
    {
        GameObject player = Play(1);
        Game.Frames(100);
        Vector3 rig = GameObject.Find("CameraRig").transform.position;
        Assert.True(player.transform.position.z > 10);
        // The rig is expected 6 to 9 behind the player in z, around the -6 offset.
        Assert.InRange(rig.z, player.transform.position.z - 9, player.transform.position.z - 6);
    }

    [Theory]
    [InlineData(0, 1, false)]
    [InlineData(2, 0, true)]
    public void FirstPlaceWinsAKeyAndTheThirdOpensTheChest(int keys, int keysAfter, bool chest)
    {
        GameObject player = Play(1);
        PlayerPrefs.SetInt("Keys", keys);
        player.transform.position = new Vector3(0, 0.5f, 39.9f);
        Game.Frames(1);

        Assert.Equal(2, PlayerPrefs.GetInt("LevelNo"));
        Assert.Equal(keysAfter, PlayerPrefs.GetInt("Keys"));
        Assert.Contains("ShowWin", AndroidJavaObject.calls);
        Assert.NotNull(GameObject.Find("WinPanel"));
        Assert.Equal(chest, GameObject.Find("LootButton") != null);
        Assert.Equal(!chest, GameObject.Find("InstantLootButton") != null);

        Game.Click("GameManager", "Restart");
        Game.Frames(1);
        Assert.Equal("02", Game.Text("Stage"));
    }

    [Fact]
    public void AnEnemyFinishingFirstLosesTheStageAndRestartRebuildsIt()
    {
        GameObject player = Play(4);
        string[] chain = GameManager.patternNum.Select(n => n.ToString()).ToArray();
        Enemy enemy = Object.FindObjectOfType<Enemy>();
        // Level 4 builds two patterns, so the finish is at z 80. The enemy placed just short of it
        // crosses first, counts one lost place and loses its Enemy script.
        enemy.transform.position = new Vector3(-4.5f, 0.5f, 79.9f);
        Game.Frames(1);
        Assert.Equal(1, GameManager.PositionsLost);
        Assert.Null(enemy.GetComponent<Enemy>());

        player.transform.position = new Vector3(0, 0.5f, 79.9f);
        Game.Frames(1);
        // Finishing behind one enemy gives second place, a loss, and an unchanged level.
        Assert.Equal("2", Game.Text("FinalPosition"));
        Assert.Contains("ShowLose", AndroidJavaObject.calls);
        Assert.NotNull(GameObject.Find("LosePanel"));
        Assert.Equal(4, PlayerPrefs.GetInt("LevelNo"));

        Game.Click("GameManager", "Restart");
        Game.Frames(1);
        Assert.Equal(chain, GameManager.patternNum.Select(n => n.ToString()).ToArray());
    }
}
