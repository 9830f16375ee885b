/*
 * Plays the example level through Scenes.Run, the path typed lines take, and checks positions,
 * states, tags and scene names. Play reloads a scene so each test starts from Build's layout, and
 * some tests move objects or change script fields between lines to set up cases the level lacks.
 * All tests share the static Engine and SceneManager state, which is why the assembly turns off
 * parallel test runs.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's test level on typed lines, as a player would.</summary>
public class GameTests
{
    /// <summary>
    /// Load calls this builder, and xUnit makes a new instance for each test, so it is set before
    /// every Play.
    /// </summary>
    public GameTests() => Engine.sceneBuilder = Scenes.Build;

    static void Play(string scene, params string[] lines)
    {
        Engine.Load(scene);
        Type(lines);
    }

    /// <summary>
    /// Run returns true for any line it can read, even one the game then ignores, such as "level
    /// x".
    /// </summary>
    static void Type(params string[] lines)
    {
        foreach (var line in lines) Assert.True(Scenes.Run(line), line);
    }

    static GameObject Named(string name) => Engine.objects.Find(o => o.name == name);
    static string At(string name) => Named(name).transform.position.ToString();
    static Player Player => Named("Player").GetComponent<Player>();
    static SwitchState StateOf(string name) => Named(name).GetComponent<Switch>().state;
    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void ArrowKeysStepOneTileAlongXAndZ()
    {
        // A bare RightArrow holds the key for one frame; six frames on the step is still MOVING,
        // and the later waits end it one tile right and one up.
        Play("1", "RightArrow", "wait 0.1");
        Assert.Equal(PlayerState.MOVING, Player.playerState);
        Type("wait 0.1", "UpArrow", "wait 0.3");
        Assert.Equal("(1.0, 0.0, 1.0)", At("Player"));
        Type("LeftArrow", "wait 0.3", "DownArrow", "wait 0.3", "DownArrow", "wait 0.3");
        Assert.True(Named("Player").transform.position == new Vector3(0, 0, -1));
        Assert.Equal(PlayerState.STATIONARY, Player.playerState);
    }

    [Fact]
    public void AStepHeldBackLongerThanTimeToMoveSettlesOnTheNearestTile()
    {
        Play("1", "RightArrow");
        var held = Named("Player").transform;
        // Thirty hand-run frames, half a second, with x pulled back to at most 0.2 after each;
        // once let go, the player settles on 0, the nearer tile.
        for (int frame = 0; frame < 30; frame++)
        {
            Engine.Frame(Scenes.frameLength);
            held.position.x = System.Math.Min(held.position.x, 0.2f);
        }
        Type("wait 0.3");
        Assert.Equal("(0.0, 0.0, 0.0)", At("Player"));
        Assert.Equal(PlayerState.STATIONARY, Player.playerState);
    }

    [Fact]
    public void StandingStillMeltsIntoShadowUntilAnArrowKey()
    {
        // After 84 frames the player is still tagged Player and after 96 it is SHADOWMELD, so the
        // change comes between 1.4 s and 1.6 s of standing still.
        Play("1", "wait 1.4");
        Assert.Equal("Player", Named("Player").tag);
        Type("wait 0.2");
        Assert.Equal(PlayerState.SHADOWMELD, Player.playerState);
        Assert.Equal("Stealth", Named("Player").tag);
        Assert.Same(Player.shadowmeldMaterial, Named("Player").GetComponent<MeshRenderer>().material);
        Type("UpArrow");
        Assert.Equal("Player", Named("Player").tag);
        Type("wait 0.3");
        Assert.Equal("(0.0, 0.0, 1.0)", At("Player"));
    }

    [Fact]
    public void ReturnInTheGoalGoesOnAndRAndMReloadAndLeave()
    {
        // Two steps up reach the Exit at (0, 0, 2); Return there takes 11 to 12, and 12 to the
        // menu.
        Play("11", "UpArrow", "wait 0.3", "UpArrow", "wait 0.3", "Return");
        Assert.Equal("12", Scene);
        Type("UpArrow", "wait 0.3", "UpArrow", "wait 0.3", "Return");
        Assert.Equal("0", Scene);
        Play("3", "RightArrow", "wait 0.3", "R");
        Assert.Equal("3", Scene);
        Assert.Equal("(0.0, 0.0, 0.0)", At("Player"));
        Type("M");
        Assert.Equal("0", Scene);
    }

    [Fact]
    public void ReturnOutsideTheGoalLoadsNothing()
    {
        Play("1", "RightArrow", "wait 0.3", "Return");
        Assert.Equal("1", Scene);
        Assert.Equal("(1.0, 0.0, 0.0)", At("Player"));
    }

    [Fact]
    public void ThePlayerIsInTheGoalOnlyWhileInsideIt()
    {
        Play("1", "UpArrow", "wait 0.3", "UpArrow", "wait 0.3");
        Assert.True(Player.inGoal);
        Type("DownArrow", "wait 0.3");
        Assert.False(Player.inGoal);
    }

    [Fact]
    public void APlayerPartlyInsideTheGoalAlongXIsNotInIt()
    {
        Play("1", "wait 0.1");
        // This box overlaps the Exit by 0.5 along x, well past Engine's trigger depth, so trigger
        // messages still arrive, yet inGoal must stay false.
        Named("Player").transform.position = new Vector3(0.5f, 0, 2);
        Type("wait 0.1");
        Assert.False(Player.inGoal);
    }

    [Fact]
    public void TheMenuStartsLevelOneOnReturnAndALevelButtonLoadsItsLevel()
    {
        Play("0", "Return");
        Assert.Equal("1", Scene);
        Play("0", "level 12");
        Assert.Equal("12", Scene);
    }

    [Fact]
    public void ALevelButtonIgnoresANameThatIsNoLevel()
    {
        Play("0", "level x", "level 13");
        Assert.Equal("0", Scene);
    }

    [Fact]
    public void SwitchesMoveTheirDoors()
    {
        Play("1", "RightArrow", "wait 0.3");
        Assert.Equal(SwitchState.PRESSED, StateOf("Switch"));
        // Door moves from z 0 to z -30 while its switch is pressed; the step to x 2 releases the
        // switch and brings it back.
        Assert.Equal("(3.0, 0.0, -30.0)", At("Door"));
        Type("RightArrow", "wait 0.3");
        Assert.Equal(SwitchState.DEPRESSED, StateOf("Switch"));
        Assert.Equal("(3.0, 0.0, 0.0)", At("Door"));

        Play("1", "UpArrow", "wait 0.3");
        // The INVERTED Door2 sits at z -27, that is 3 - 30, while Switch2 is unpressed and is back
        // at 3 once the player stands on it; Switch2, with timeToStayPressed -1, stays PRESSED
        // after the player leaves.
        Assert.Equal("(-1.0, 0.0, -27.0)", At("Door2"));
        Type("LeftArrow", "wait 0.3");
        Assert.Equal("(-1.0, 0.0, 3.0)", At("Door2"));
        Type("RightArrow", "wait 0.3");
        Assert.Equal(SwitchState.PRESSED, StateOf("Switch2"));
        Assert.Equal("(-1.0, 0.0, 3.0)", At("Door2"));
    }

    [Fact]
    public void ADoorHeldByTwoSwitchesOpensOnlyWhileBothArePressedByPlayerAndBox()
    {
        Play("1", "wait 0.1");
        var second = Named("Switch2").GetComponent<Switch>();
        // Switch2 now drives Door too, and with numDepressedSwitches 2 Door only moves while the
        // player and the box are each on a switch.
        second.doorInstance = Named("Door");
        second.timeToStayPressed = 0;
        Named("Door").GetComponent<Door>().numDepressedSwitches = 2;
        Type("RightArrow", "wait 0.3");
        Assert.Equal("(3.0, 0.0, 0.0)", At("Door"));
        Named("Box").transform.position = new Vector3(-1, 0, 1);
        Type("wait 0.1");
        Assert.Equal(SwitchState.PRESSED, second.state);
        Assert.Equal("(3.0, 0.0, -30.0)", At("Door"));
        Type("RightArrow", "wait 0.3");
        Assert.Equal("(3.0, 0.0, 0.0)", At("Door"));
    }

    [Fact]
    public void ASwitchReleasesOnlyWhenAllOnItHaveLeft()
    {
        Play("1", "RightArrow", "wait 0.3");
        // The box now shares Switch with the player, so the player leaving must not release it.
        Named("Box").transform.position = new Vector3(1, 0, 0);
        Type("RightArrow", "wait 0.3");
        Assert.Equal(SwitchState.PRESSED, StateOf("Switch"));
        Named("Box").transform.position = new Vector3(1, 0, -5);
        Type("wait 0.1");
        Assert.Equal(SwitchState.DEPRESSED, StateOf("Switch"));
    }

    [Fact]
    public void ABoxSnapsToTheGridAndTracksTheBoxBelowAndItsPusher()
    {
        Play("1", "UpArrow", "wait 0.3", "RightArrow", "wait 0.3");
        Assert.Equal("(2.0, 0.0, 1.0)", At("Box"));
        var top = new GameObject("Top") { tag = "Box" };
        top.transform.position = new Vector3(2, 1, 1);
        top.AddComponent<BoxCollider>();
        top.AddComponent<Rigidbody>();
        top.AddComponent<Box>();
        Type("wait 0.1");
        var box = Named("Box").GetComponent<Box>();
        Assert.Same(Named("Box"), Field(top.GetComponent<Box>(), "objectBelow"));
        // Player at (1, 0, 1) and box at (2, 0, 1) meet with zero overlap, which Engine counts as
        // a solid collision.
        Assert.Same(Named("Player"), Field(box, "pusher"));
        Type("LeftArrow", "wait 0.3");
        Assert.Null(Field(box, "pusher"));
    }

    static object Field(Box box, string name) =>
        typeof(Box).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);

    [Fact]
    public void AMovingBoxIsNotRoundedAndAFallingOneLosesItsDrift()
    {
        Play("1");
        var body = Named("Box").GetComponent<Rigidbody>();
        body.velocity = new Vector3(1, 0, 0);
        Type("wait 0.1");
        // Six frames at velocity 1 move x from 2.2 to 2.3, and it stays there unrounded.
        Assert.Equal("(2.3, 0.0, 1.1)", At("Box"));
        body.velocity = new Vector3(1, -1, 1);
        Type("wait 0.1");
        Assert.True(body.velocity == new Vector3(0, -1, 0));
    }

    [Fact]
    public void AGuardPatrolsAlongXBetweenItsBounds()
    {
        Play("1", "wait 7");
        // Starting at x -3 with bounds -3 and 3, the guard is near 2 at 7 s and near -2 six
        // seconds later, each within 0.1.
        Assert.Equal(2, Named("Guard").transform.position.x, 0.1);
        Type("wait 6");
        Assert.Equal(-2, Named("Guard").transform.position.x, 0.1);
    }

    [Fact]
    public void AGuardPatrollingAlongZTurnsAtItsBoundsAndComesBack()
    {
        Play("1", "wait 4");
        // Guard2, with leftright false, starts at z 0 and is near -2 at 4 s and near 3 at 11 s.
        Assert.Equal(-2, Named("Guard2").transform.position.z, 0.1);
        Type("wait 7");
        Assert.Equal(3, Named("Guard2").transform.position.z, 0.1);
    }

    [Fact]
    public void AGuardSeeingThePlayerRestartsTheLevel()
    {
        Play("1", "DownArrow", "wait 1", "DownArrow", "wait 0.5");
        // The player stands on the guard's row at z -2 and is back at the start a second later, so
        // the level was rebuilt.
        Assert.Equal("(0.0, 0.0, -2.0)", At("Player"));
        Type("wait 1");
        Assert.Equal("(0.0, 0.0, 0.0)", At("Player"));
    }

    [Fact]
    public void SightPassesOverAStealthedPlayerButALaserCatchesOne()
    {
        Play("1", "DownArrow", "wait 0.3", "DownArrow", "wait 3");
        Assert.Equal("(0.0, 0.0, -2.0)", At("Player"));
        // After 4.5 s beside the laser, the player steps onto its tile at x -2 and is still there,
        // tagged Stealth, near 7.4 s; one more second resets the level.
        Play("1", "LeftArrow", "wait 4.5", "LeftArrow 0.1", "wait 2.8");
        Assert.Equal("(-2.0, 0.0, 0.0)", At("Player"));
        Assert.Equal("Stealth", Named("Player").tag);
        Type("wait 1");
        Assert.Equal("(0.0, 0.0, 0.0)", At("Player"));
    }

    [Fact]
    public void ALaserRestartsTheLevelOnTouchAndShowsAndHidesEveryFourSeconds()
    {
        Play("1", "LeftArrow", "wait 0.3", "LeftArrow", "wait 0.3");
        Assert.Equal("(0.0, 0.0, 0.0)", At("Player"));
        Type("wait 4.5");
        // The rebuilt laser is away at z -30 4.5 s later, and back at z 0 after 4 s more.
        Assert.Equal("(-2.0, 0.0, -30.0)", At("Laser"));
        Type("wait 4");
        Assert.Equal("(-2.0, 0.0, 0.0)", At("Laser"));
    }
}
