// One short test for each job of ../shared/JOBS.md, through the scripts in the example's scenes, then the rules the
// jobs rest on. The stand-in engine's state is global, so the tests run one at a time.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;
using static Scenes;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// The static constructor runs once, before the first test, so the handler is attached once
    /// rather than once per test. From then on, every scene load, including reloads triggered by
    /// the game itself, calls Build with the loaded scene's name.
    /// </summary>
    static GameTests() => SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test. It wipes saved
    /// progress and zeroes both mouse axes so that levels saved or mouse input set by one test
    /// cannot reach the next.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 0);
    }

    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Progress is keyed per level; for example, level 3 is stored under "Level3Completed". Tests
    /// expect "" for a key that was never set or has been wiped, and "false" for one the game
    /// cleared itself.
    /// </summary>
    static string Saved(int level) => PlayerPrefs.GetString($"Level{level}Completed");
    /// <summary>
    /// Find returns null when no object named "Light" exists, so this is false until a puzzle's
    /// completion creates or enables one.
    /// </summary>
    static bool LightOn => GameObject.Find("Light") != null;

    static void Save(params int[] levels)
    {
        // Writes "true", the same value the tests later read back from a completed level.
        foreach (int level in levels) PlayerPrefs.SetString($"Level{level}Completed", "true");
    }

    static void Load(string scene)
    {
        // Load always runs one Step after the scene loads.
        // Mirror_StartingAt45SwingsBetween45And135 calls LoadScene directly instead, so it can set
        // the mirror's angle before any step runs.
        SceneManager.LoadScene(scene);
        Run(Step);
    }

    static void TurnMirror()
    {
        // TurnMirrorCarriesTheLaserToTheFinalNode shows one turn finishing by 3 + Step seconds.
        // The 3.25 seconds here leave each call with a completed turn.
        Interact(new Vector3(-1.5f, -1, 5), 90);
        Run(3.25f);
    }

    static string Output(Action act)
    {
        var console = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        // The finally block puts the real console back even if act throws, so later tests do not
        // write into a discarded StringWriter.
        try { act(); } finally { Console.SetOut(console); }
        return text.ToString();
    }

    [Fact]
    public void StartButtonLoadsTheHub()
    {
        Load("Menu");
        Find<S_Buttons>("Menu").loadHub();
        Assert.Equal(Hub, Scene);
    }

    [Fact]
    public void BackToTheMenuWipesProgress()
    {
        // All four levels are saved first, so the assertion below shows loadMenu clears each one
        // back to "".
        Save(1, 2, 3, 4);
        Load(Hub);
        Find<S_Buttons>("Canvas").loadMenu();
        Assert.Equal("Menu", Scene);
        Assert.All(new[] { 1, 2, 3, 4 }, level => Assert.Equal("", Saved(level)));
    }

    [Fact]
    public void QuitButtonsQuit()
    {
        // Both buttons should raise Application.quitting once each, giving a count of 2. The
        // handler is detached before the assertion so that it does not stay on the global event.
        int quits = 0;
        Action count = () => quits++;
        Application.quitting += count;
        Load("Menu");
        Find<S_Buttons>("Menu").wakeUp();
        Find<S_EndGame>("Menu").End();
        Application.quitting -= count;
        Assert.Equal(2, quits);
    }

    [Fact]
    public void HubOpensPortalsThenFadesToWhite()
    {
        // With levels 1 to 3 saved, all four portals are present but Canvas is not. Only after
        // level 4 is saved and the Hub is reloaded does Canvas appear. Contrast is near 1 at 10
        // seconds and reaches 100 by 30 seconds.
        Save(1, 2, 3);
        Load(Hub);
        Assert.All(new[] { "Portal1", "Portal2", "Portal3", "Portal4" }, portal => Assert.NotNull(GameObject.Find(portal)));
        Assert.Null(GameObject.Find("Canvas"));
        Save(4);
        Load(Hub);
        Assert.NotNull(GameObject.Find("Canvas"));
        Run(10);
        Assert.Equal(1, Grading().contrast.value, 0.01f);
        Run(20);
        Assert.Equal(100, Grading().contrast.value);
    }

    [Fact]
    public void Hub_EachPortalFollowsItsLevelAndPortal4NeedsAllThree()
    {
        // Levels 1 and 3 are saved, so only portals 1 and 3 open. Portal 4 stays closed because
        // level 2 is missing.
        Save(1, 3);
        Load(Hub);
        Assert.NotNull(GameObject.Find("Portal1"));
        Assert.Null(GameObject.Find("Portal2"));
        Assert.NotNull(GameObject.Find("Portal3"));
        Assert.Null(GameObject.Find("Portal4"));
    }

    [Fact]
    public void PlayerTouchingAPortalLoadsItsScene()
    {
        // The walk to (0, -1, 4.5) ends in Maze. Walking to (12, -1, 4.5) with levels 1 to 3 saved
        // ends in Menu.
        Load(Hub);
        Walk(new Vector3(0, -1, 4.5f));
        Assert.Equal(Maze, Scene);
        Save(1, 2, 3);
        Load(Hub);
        Walk(new Vector3(12, -1, 4.5f));
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void SpecialPortal_RefusedUnlessLevelsOneToThreeWereSavedBeforeItStarted()
    {
        Save(1, 2);
        Load(Hub);
        // Portal4 is forced active while only levels 1 and 2 are saved. Level 3 is saved only
        // after a step has run, and the walk must still leave the scene on Hub.
        Find<S_GameManager>("GameManager").Portal4.SetActive(true);
        Run(Step);
        Save(3);
        Walk(new Vector3(12, -1, 4.5f));
        Assert.Equal(Hub, Scene);
    }

    [Fact]
    public void CameraIsPulledInAndSwingsWithTheMouse()
    {
        Load(Hub);
        var camera = Find<S_CameraMovement>("Main Camera");
        Run(Step);
        // After one step, the camera's distance has been pulled into the range 0.1 to 1.9.
        Assert.InRange(camera.distance, 0.1f, 1.9f);
        Input.SetAxis("Mouse X", 1);
        Run(2);
        Assert.InRange(camera.transform.eulerAngles.y, 1, 90);
    }

    [Fact]
    public void Camera_PitchIsHeldAtYMaxLimit()
    {
        Load(Hub);
        // Two seconds of Mouse Y at -20 would drive the pitch far past any limit, yet the pitch
        // rests at 42 degrees.
        Input.SetAxis("Mouse Y", -20);
        Run(2);
        Assert.Equal(42, Find<S_CameraMovement>("Main Camera").transform.eulerAngles.x, 0.01f);
    }

    [Fact]
    public void InteractReachesOnlyWhatIsAheadWithinDistanceHit()
    {
        Load(Symbols);
        var button = Find<S_SymbolColour>("SymbolButton");
        // The first interact faces 180 degrees, away from the button. The second is from z = -0.6,
        // which is too far away. Neither changes the colour, and only the third, close and facing
        // ahead, moves it from 0 to 1.
        Interact(new Vector3(0, -1, 0.5f), 180);
        Interact(new Vector3(0, -1, -0.6f));
        Assert.Equal(0, button.color);
        Interact(new Vector3(0, -1, 0.5f));
        Assert.Equal(1, button.color);
    }

    [Fact]
    public void LightPulseRisesHoldsFadesAndScaresTheEnemy()
    {
        Load(Maze);
        var agent = Find<NavMeshAgent>("Enemy");
        // Cumulative timeline: at 2 Steps the Explode trigger is set and the agent is stopped. At
        // 4 + Step, saturation is -80. At 8 + Step, it is -60, and it holds there until 11. Just
        // after 11 (11 + 2 Steps) the agent moves again. Saturation is back to -80 at 13 + Step
        // and -100 at 15 + Step.
        Input.PressButton("Light");
        Run(2 * Step);
        Assert.Contains("Explode", Find<Animator>("Player").triggers);
        Assert.True(agent.isStopped);
        Run(4 - Step);
        Assert.Equal(-80, Grading().saturation.value, 0.01f);
        Run(4);
        Assert.Equal(-60, Grading().saturation.value, 0.01f);
        Run(3 - Step);
        Assert.Equal(-60, Grading().saturation.value, 0.01f);
        Assert.True(agent.isStopped);
        Run(2 * Step);
        Assert.False(agent.isStopped);
        Run(2 - Step);
        Assert.Equal(-80, Grading().saturation.value, 0.01f);
        Run(2);
        Assert.Equal(-100, Grading().saturation.value, 0.01f);
    }

    [Fact]
    public void LightPulse_IgnoresPressesWhileBusyAndLeavesAFarEnemyAlone()
    {
        Load(Maze);
        var agent = Find<NavMeshAgent>("Enemy");
        // Placing the enemy at z = 40 keeps it out of reach of the pulse. The second press, one
        // Step in, must not restart the pulse, so at 4 + Step the saturation matches a single
        // press.
        agent.transform.position = new Vector3(0, -1, 40);
        Input.PressButton("Light");
        Run(Step);
        Input.PressButton("Light");
        Run(4);
        Assert.Equal(-80, Grading().saturation.value, 0.01f);
        Assert.False(agent.isStopped);
        Run(8);
        Assert.False(agent.isStopped);
    }

    [Fact]
    public void EnemyChasesCatchingReloadsTheGoalSaves()
    {
        Load(Maze);
        var enemy = GameObject.Find("Enemy").transform;
        Run(1);
        // After one second the enemy has advanced into z 11 to 12.5. Stopping 0.8 short of it
        // counts as a catch.
        Assert.InRange(enemy.position.z, 11, 12.5f);
        Walk(new Vector3(0, -1, enemy.position.z - 0.8f));
        // A reload creates a new Enemy at (0, -1, 14), puts the player back at the origin and
        // leaves the light off. The goal at (-8, -1, 0) then saves level 1, and the light stays on
        // after Maze is loaded again.
        Assert.NotSame(enemy, GameObject.Find("Enemy").transform);
        Assert.Equal(new Vector3(0, -1, 14), GameObject.Find("Enemy").transform.position);
        Assert.Equal(new Vector3(0, -1, 0), GameObject.Find("Player").transform.position);
        Assert.False(LightOn);
        Walk(new Vector3(-8, -1, 0));
        Assert.Equal("true", Saved(1));
        Assert.True(LightOn);
        Load(Maze);
        Assert.True(LightOn);
    }

    [Fact]
    public void PushedSideSlidesItsBlockOneSizeOverOneSecond()
    {
        Load(Blocks);
        var block = GameObject.Find("BlockA").transform;
        Interact(new Vector3(1.5f, -1, 0), -90);
        Run(0.5f);
        // The slide is linear: halfway through the second the block is at x = -0.5, and at one
        // second it is at x = -1.
        Assert.Equal(new Vector3(-0.5f, 0, 0), block.position);
        Run(0.5f);
        Assert.Equal(new Vector3(-1, 0, 0), block.position);
    }

    [Fact]
    public void Blocks_EachSideSlidesItsOwnWay()
    {
        Load(Blocks);
        var block = GameObject.Find("BlockA").transform;
        // The positions are cumulative. North moves x by -1, West moves z by -1, South moves x by
        // +1 and East moves z by +1, so the block ends back at zero. Each push is given 1.25
        // seconds so that its one-second slide finishes before the next push.
        var moves = new[] { ("North", new Vector3(-1, 0, 0)), ("West", new Vector3(-1, 0, -1)), ("South", new Vector3(0, 0, -1)), ("East", Vector3.zero) };
        foreach (var (side, to) in moves)
        {
            Find<S_MoveBlock_Collider>("BlockA" + side).MoveBlock();
            Run(1.25f);
            Assert.Equal(to, block.position);
        }
    }

    [Fact]
    public void Blocks_NoPushWhileSlidingOrWhileTheOppositeSideIsTaken()
    {
        Load(Blocks);
        var block = GameObject.Find("BlockA").transform;
        // A push from the south side leaves the block at zero after a full second.
        Interact(new Vector3(0, -1, -1.5f));
        Run(1);
        Assert.Equal(Vector3.zero, block.position);
        Interact(new Vector3(1.5f, -1, 0), -90);
        // This second push lands while the first slide is still running. After 1.5 seconds the
        // block has moved only one size, to x = -1.
        Interact(new Vector3(1, -1, 0), -90);
        Run(1.5f);
        Assert.Equal(new Vector3(-1, 0, 0), block.position);
    }

    [Fact]
    public void PlateCountsARestingBlockAndTheManagerSaves()
    {
        Load(Blocks);
        Interact(new Vector3(1.5f, -1, 0), -90);
        // Running 1 + Step lets the slide finish before the plate and the manager are checked.
        Run(1 + Step);
        Assert.Equal("PlateOn", Find<Renderer>("Plate").materials[0].name);
        Assert.Equal(1, Find<S_PM_MovingBlock>("PuzzleManager").blocksActivated);
        Assert.Equal("true", Saved(2));
        Assert.True(LightOn);
    }

    [Fact]
    public void Plate_IgnoresASlidingBlockAndTakesOffOneThatLeaves()
    {
        Load(Blocks);
        var plate = Find<S_MoveBlock_Detector>("Plate");
        Interact(new Vector3(1.5f, -1, 0), -90);
        Run(0.5f);
        // Halfway through the slide the plate does not count the block. It counts it once the
        // block has come to rest.
        Assert.False(plate.blockIsOnMe);
        Run(1);
        Assert.True(plate.blockIsOnMe);
        Interact(new Vector3(0.5f, -1, 0), -90);
        Run(1);
        Assert.Equal("PlateOff", Find<Renderer>("Plate").materials[0].name);
        Assert.Equal(0, Find<S_PM_MovingBlock>("PuzzleManager").blocksActivated);
        // Moving the block off sets the saved value to "false", not "", and removes the light.
        Assert.Equal("false", Saved(2));
        Assert.False(LightOn);
        var south = Find<S_MoveBlock_Collider>("BlockASouth");
        // With BlockSize 2, a South push carries the block from x = -2 across the plate at x = -1
        // to x = 0. The count must stay at 0.
        south.BlockSize = 2;
        south.MoveBlock();
        Run(2.5f);
        Assert.Equal(0, Find<S_PM_MovingBlock>("PuzzleManager").blocksActivated);
    }

    [Fact]
    public void TurnedMirrorCarriesTheLaserToTheFinalNode()
    {
        Load(Mirrors);
        var mirror = GameObject.Find("Mirror").transform;
        // The turn sound is checked in captured console output. Halfway through the turn the angle
        // lies between 30 and 60 degrees, and nothing is saved yet.
        Assert.Contains("Play_MirrorTurn", Output(() => Interact(new Vector3(-1.5f, -1, 5), 90)));
        Run(1.5f);
        Assert.InRange(mirror.localEulerAngles.y, 30, 60);
        Assert.Equal("", Saved(3));
        // At 3 + Step the mirror sits at 90 degrees, and the laser's child line ends at (4.5, 0,
        // 5). Level 3 is saved and the light is on.
        Run(1.5f + Step);
        Assert.Equal(90, mirror.localEulerAngles.y, 0.01f);
        Assert.Equal(new Vector3(4.5f, 0, 5), mirror.GetChild(0).GetComponent<LineRenderer>().GetPosition(1));
        Assert.Equal("true", Saved(3));
        Assert.True(LightOn);
    }

    [Fact]
    public void Mirror_TurningAwayDarkensTheNodeItLit()
    {
        Load(Mirrors);
        // The second turn swings the mirror back, which un-hits FinalNode and turns the light off.
        TurnMirror();
        TurnMirror();
        Assert.False(Find<S_Laser>("FinalNode").beingHit);
        Assert.False(LightOn);
        // Moving FinalTarget to (0, 0, 2.5) must also leave MirrorNode unlit with its line
        // disabled.
        GameObject.Find("FinalTarget").transform.position = new Vector3(0, 0, 2.5f);
        Run(2 * Step);
        Assert.False(Find<S_Laser>("MirrorNode").beingHit);
        Assert.False(Find<LineRenderer>("MirrorNode").enabled);
    }

    [Fact]
    public void Mirror_StartingAt45SwingsBetween45And135()
    {
        SceneManager.LoadScene(Mirrors);
        var mirror = GameObject.Find("Mirror").transform;
        mirror.localEulerAngles = new Vector3(0, 45, 0);
        // Starting from 45 degrees, each turn adds or removes 90 degrees, so the angle alternates
        // 135, 45, 135.
        foreach (float expected in new[] { 135f, 45f, 135f })
        {
            TurnMirror();
            Assert.Equal(expected, mirror.localEulerAngles.y, 0.01f);
        }
    }

    [Fact]
    public void SymbolButtonReachesItsCorrectColour()
    {
        Load(Symbols);
        var button = Find<S_SymbolColour>("SymbolButton");
        string log = Output(() =>
        {
            Interact(new Vector3(0, -1, 0.5f));
            Interact(new Vector3(0, -1, 0.5f));
        });
        // Splitting on the sound name gives one more piece than there are occurrences, so 2 means
        // two clicks were logged.
        Assert.Equal(2, log.Split("Play_ClickSoundOneShot").Length - 1);
        Assert.Equal(2, button.color);
        // Colour 2 is the correct one: its material fills renderer slot 1, the manager counts 1,
        // and level 4 is saved.
        Assert.Same(button.Mats[2], button.Button.GetComponent<Renderer>().materials[1]);
        Assert.Equal(1, Find<S_PM_SymbolPuzzleManager>("SymbolPuzzleManager").correctColors);
        Assert.Equal("true", Saved(4));
        Assert.True(LightOn);
    }

    [Fact]
    public void Symbols_ColourWrapsAndLeavingTheCorrectOneTakesItOff()
    {
        Load(Symbols);
        var button = Find<S_SymbolColour>("SymbolButton");
        for (int press = 1; press <= 6; press++)
        {
            Interact(new Vector3(0, -1, 0.5f));
            // Six presses give colours 1, 2, 3, 0, 1, 2, which is press % 4. The manager counts 1
            // only while the colour is 2, so leaving 2 takes the count back to 0.
            Assert.Equal(press % 4, button.color);
            Assert.Same(button.Mats[button.color], button.Button.GetComponent<Renderer>().materials[1]);
            Assert.Equal(button.color == 2 ? 1 : 0, Find<S_PM_SymbolPuzzleManager>("SymbolPuzzleManager").correctColors);
        }
    }

    [Fact]
    public void ButtonsTakeTheirRolesFromTheirNames()
    {
        Load(Symbols);
        // One step runs before the flags are read. Each CorrectButtonN sets its own role flag, and
        // the tests check that the sibling flag named in the asserts below stays false.
        Run(Step);
        var first = Find<ButtonPuzzle>("CorrectButton1");
        var second = Find<ButtonPuzzle>("CorrectButton2");
        var third = Find<ButtonPuzzle>("CorrectButton3");
        Assert.True(first.FirstCorrectButton);
        Assert.False(first.IsCorrectButton);
        Assert.True(second.IsCorrectButton2);
        Assert.False(second.SecondCorrectButton);
        Assert.True(third.IsCorrectButton3);
        Assert.False(third.ThirdCorrectButton);
    }
}
