// The engine's part, on the stand-in in stubs/: Scenes builds each scene's objects with the project's scripts on
// them, as a scene would hold them, and the playthrough below feeds input and runs frames as a player would play.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using static Scenes;

// Set from the Application.quitting handler and printed by the last line, which shows whether the
// exit path raised that event.
bool quit = false;
Application.quitting += () => quit = true;
// Each load first clears every object. Build then makes the named scene again from code, so a
// reload restarts all positions, flags and post-process values. PlayerPrefs are kept in a static
// dictionary that a load does not touch, so they carry over.
SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
void Say(string line) => Console.WriteLine("== " + line);
// Reads the keys Level1Completed to Level4Completed. A key never saved reads as an empty string.
string Saved() => string.Join(", ", Enumerable.Range(1, 4).Select(i => $"Level{i}Completed=\"{PlayerPrefs.GetString($"Level{i}Completed")}\""));
string Scene() => SceneManager.GetActiveScene().name;
// Runs one frame so that a newly built scene's scripts get Start, then reports the scene, the
// saved keys and the portals it can find.
void Hub()
{
    Run(Step);
    // GameObject.Find returns only objects active in the hierarchy, so a portal that is still
    // inactive gives null. The implicit bool conversion then drops it from the list.
    Say($"{Scene()}: {Saved()}; portals open: {string.Join(", ", new[] { "Portal1", "Portal2", "Portal3", "Portal4" }.Where(p => GameObject.Find(p)))}");
}
// Looks the volume up again on each call, so after a reload it reads the new scene's settings
// rather than a stale object.
float Saturation() => Grading().saturation.value;

// Called outside a frame, so the load and Build("Menu") happen before this line returns.
SceneManager.LoadScene("Menu");
Run(Step);
Find<S_Buttons>("Menu").loadHub();
Hub();
var camera = Find<S_CameraMovement>("Main Camera");
Say($"camera: the pillar between player and camera pulls it in to {camera.distance:F2}");
// An axis keeps its value until it is set again. Run(2) is 16 frames that all see these values,
// which is why both axes are zeroed afterwards.
Input.SetAxis("Mouse X", 1);
Input.SetAxis("Mouse Y", -20);
Run(2);
Input.SetAxis("Mouse X", 0);
Input.SetAxis("Mouse Y", 0);
Say($"camera: the mouse swings it to yaw {camera.transform.eulerAngles.y:F1}, pitch {camera.transform.eulerAngles.x:F1} (yMaxLimit {camera.yMaxLimit})");

Say("level 1: the player walks into the always open portal");
// The player's capsule box spans (-0.5, -1, 4) to (0.5, 1, 5). The portal at (0, 0, 5) spans
// (-0.5, -0.5, 4.5) to (0.5, 0.5, 5.5). The boxes overlap, so the frame that Walk runs reports a
// contact between them.
Walk(new Vector3(0, -1, 4.5f));
// Run(0.5) is 4 frames. An agent with speed 2 covers at most 0.25 per frame, so at most 1 unit
// here.
Run(0.5f);
var agent = Find<NavMeshAgent>("Enemy");
Say($"{Scene()}: the enemy heads for the player, now at {agent.transform.position}");
// A pressed button is down for the next frame only, so Run(2 * Step) gives one frame with the
// press and one without.
Input.PressButton("Light");
Run(2 * Step);
Say($"light pulse: Explode trigger set: {Find<Animator>("Player").triggers.Contains("Explode")}; enemy stopped: {agent.isStopped}");
Input.PressButton("Light");
Run(8);
Say($"light pulse: a second press was ignored; saturation {Saturation():F0} after 8 s, enemy still at {agent.transform.position}");
Run(2.75f);
Say($"light pulse: held at {Saturation():F0} for 3 s");
Run(0.5f);
Say($"light pulse: the fade starts ({Saturation():F0}) and the enemy walks again: stopped {agent.isStopped}");
Run(4);
Say($"light pulse: saturation back to {Saturation():F0}");
// The MazeManager trigger spans (-8.5, -0.5, -0.5) to (-7.5, 0.5, 0.5) and overlaps the player's
// box at (-8, -1, 0). Because one collider is a trigger, both sides get OnTriggerEnter.
Walk(new Vector3(-8, -1, 0));
Say($"the player reaches the MazeManager goal: {Saved()}; Light on: {GameObject.Find("Light").activeSelf}");
while (Find<NavMeshAgent>("Enemy") == agent) Run(Step);
// Read before any frame of the new scene has run, so these are the positions Build set. No
// script's Start has moved them yet.
var atStart = $"enemy back at {GameObject.Find("Enemy").transform.position}, player at {GameObject.Find("Player").transform.position}";
// The new scene's scripts get Start in this frame, before the Light is read.
Run(Step);
Say($"the enemy caught the player: {Scene()} reloaded, {atStart}, Light on at start: {GameObject.Find("Light").activeSelf}");
// Every scene other than the hub gets PortalHub at (-10, 0, -10), and this position overlaps it.
Walk(new Vector3(-10, -1, -10));
Hub();

Say("level 2: through Portal1");
Walk(new Vector3(3, -1, 4.5f));
Run(Step);
// These references belong to the current build of level 2. The next scene load clears them from
// the object list.
var blockA = GameObject.Find("BlockA").transform;
var manager = Find<S_PM_MovingBlock>("PuzzleManager");
var plate = Find<Renderer>("Plate");
// Interact runs two frames: the walk and the press. seconds - Step more frames then follow. With
// seconds 1.5 that is 11 more, so the report comes exactly 1.5 s of frames after the press frame.
void Push(Vector3 from, float yaw, float seconds)
{
    Interact(from, yaw);
    Run(seconds - Step);
    Say($"push: BlockA at {blockA.position}, plates {manager.blocksActivated}/{manager.maxPressurePlates}, plate shows {plate.materials[0]}, {Saved()}, Light on: {manager.Light.activeSelf}");
}
Push(new Vector3(0, -1, -1.5f), 0, 1.5f);
Say("(BlockB touches the opposite side, so that push was refused)");
Push(new Vector3(1.5f, -1, 0), -90, 0.5f);
Push(new Vector3(1, -1, 0), -90, 1);
Say("(the second press came while the block slid, so it was refused)");
Push(new Vector3(0.5f, -1, 0), -90, 1.5f);
Push(new Vector3(-3.5f, -1, 0), 90, 1.5f);
Walk(new Vector3(-10, -1, -10));
Hub();

Say("level 3: through Portal2");
Walk(new Vector3(6, -1, 4.5f));
Run(Step);
var mirror = GameObject.Find("Mirror").transform;
var finalNode = Find<S_Laser>("FinalNode");
// Each turn spans 3.5 s of frames counted from the press frame. Three turns are run from the same
// standing spot.
void Turn()
{
    Interact(new Vector3(-1.5f, -1, 5), 90);
    Run(3.5f - Step);
    Say($"turn: mirror at {mirror.localEulerAngles.y:F0} degrees, its line ends at {mirror.GetChild(0).GetComponent<LineRenderer>().GetPosition(1)}, final node lit: {finalNode.beingHit}, {Saved()}, Light on: {Find<S_PM_Mirror>("MirrorPuzzleManager").Light.activeSelf}");
}
Turn();
Turn();
Turn();
Walk(new Vector3(-10, -1, -10));
Hub();

Say("the special Portal4 lets the player out once levels 1 to 3 are saved");
Walk(new Vector3(12, -1, 4.5f));
Say($"now in the {Scene()}; its start button leads back to the hub");
Find<S_Buttons>("Menu").loadHub();
Hub();
Say("level 4: through Portal3");
Walk(new Vector3(9, -1, 4.5f));
Run(Step);
var symbol = Find<S_SymbolColour>("SymbolButton");
// Each pass places the player again (one frame) and presses in the next frame, so every press is a
// fresh single-frame press.
for (int press = 1; press <= 6; press++)
{
    Interact(new Vector3(0, -1, 0.5f));
    Say($"press {press}: colour {symbol.color} (correct {symbol.correctColour}), slot 1 shows {symbol.Button.GetComponent<Renderer>().materials[1]}, correct buttons {Find<S_PM_SymbolPuzzleManager>("SymbolPuzzleManager").correctColors}, {Saved()}");
}
Say("button sequence: " + string.Join(", ", Enumerable.Range(1, 3).Select(i => Find<ButtonPuzzle>($"CorrectButton{i}")).Select(b => $"{b.name} first/second/third {b.FirstCorrectButton}/{b.SecondCorrectButton}/{b.ThirdCorrectButton}")));
Walk(new Vector3(-10, -1, -10));
Hub();

// Kept across the runs below, which is valid because no scene load happens between them.
var grading = Grading();
Say($"whitewash: Canvas open {GameObject.Find("Canvas") != null}, contrast {grading.contrast.value:F0}");
Run(10);
Say($"whitewash: contrast {grading.contrast.value:F0} after 10 s");
Run(20);
Say($"whitewash: contrast {grading.contrast.value:F0} after 30 s");

Find<S_Buttons>("Canvas").loadMenu();
Say($"back to the {Scene()}: {Saved()}");
Find<S_EndGame>("Menu").End();
Say($"quit: {quit}");

/// <summary>The scene builders and the host's helpers, shared with the tests.</summary>
public static class Scenes
{
    public const string Hub = "HubWhiteBoxScene", Maze = "Level1Maze", Blocks = "Level2Blocks", Mirrors = "Level3Mirrors", Symbols = "Level4Symbols";
    /// <summary>
    /// 0.125 is exact in binary, so t accumulates without rounding and Run(n * Step) runs exactly n
    /// frames.
    /// </summary>
    public const float Step = 0.125f;

    public static void Run(float seconds)
    {
        // Runs ceil(seconds / Step) frames. Run(0) runs none and Run(0.1f) runs one.
        for (float t = 0; t < seconds; t += Step) Engine.Frame(Step);
    }

    /// <summary>
    /// GameObject.Find gives null for a missing or inactive object, and the GetComponent call then
    /// throws NullReferenceException.
    /// </summary>
    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>The scripts hold no walking code: the player is placed as a player would walk, then a frame runs.</summary>
    public static void Walk(Vector3 to, float yaw = 0)
    {
        var player = GameObject.Find("Player").transform;
        player.position = to;
        // Replaces the whole rotation, so any pitch or roll is dropped and only the yaw remains.
        player.localEulerAngles = new Vector3(0, yaw, 0);
        Run(Step);
    }

    /// <summary>The player walks there and presses "Interact"; that frame runs.</summary>
    public static void Interact(Vector3 from, float yaw = 0)
    {
        Walk(from, yaw);
        // Pressed after Walk's frame has cleared input, so the press is seen in the next frame
        // only.
        Input.PressButton("Interact");
        Run(Step);
    }

    public static ColorGrading Grading()
    {
        // The bool result is ignored. In the Menu scene no volume exists, so Find throws before
        // TryGetSettings is reached.
        Find<PostProcessVolume>("Post-process Volume").profile.TryGetSettings(out ColorGrading grading);
        return grading;
    }

    public static void Build(string scene)
    {
        Console.WriteLine($"-- scene {scene}");
        if (scene == "Menu")
        {
            var menu = new GameObject("Menu");
            menu.AddComponent<S_Buttons>();
            menu.AddComponent<S_EndGame>();
            return;
        }
        // Every scene except the menu gets fresh grading at saturation -100 and contrast -49, so
        // these values reset on each load.
        var grading = Make("Post-process Volume", Vector3.zero).AddComponent<PostProcessVolume>().profile.AddSettings<ColorGrading>();
        grading.saturation.value = -100;
        grading.contrast.value = -49;
        if (scene != Hub) Portal("PortalHub", new Vector3(-10, 0, -10), Hub);
        if (scene == Hub) BuildHub();
        if (scene == Maze) BuildMaze();
        if (scene == Blocks) BuildBlocks();
        if (scene == Mirrors) BuildMirrors();
        if (scene == Symbols) BuildSymbols();
    }

    static GameObject Make(string name, Vector3 at, string tag = "Untagged", Transform parent = null)
    {
        var made = new GameObject(name) { tag = tag };
        // The parent is set before the position so that the position given is treated as world
        // space.
        made.transform.parent = parent;
        made.transform.position = at;
        return made;
    }

    static T Solid<T>(string name, Vector3 at, string tag = "Untagged", Transform parent = null) where T : Component, new()
    {
        var made = Make(name, at, tag, parent);
        made.AddComponent<BoxCollider>();
        return made.AddComponent<T>();
    }

    static GameObject Portal(string name, Vector3 at, string sceneName, bool active = true)
    {
        var portal = Solid<S_SceneLoader>(name, at);
        portal.SceneName = sceneName;
        // An inactive portal takes part in no contacts and cannot be found by name until it is
        // activated.
        portal.gameObject.SetActive(active);
        return portal.gameObject;
    }

    static GameObject Light()
    {
        var light = Make("Light", new Vector3(0, 5, 0));
        light.SetActive(false);
        return light;
    }

    /// <summary>Feet at its position, capsule above them, facing +z until turned.</summary>
    static GameObject Body(string name, Vector3 at, string tag)
    {
        var body = Make(name, at, tag);
        // Raising the centre by 1 puts the feet at the object's position. A player placed at y =
        // -1 spans y -1 to 1.
        body.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        return body;
    }

    static GameObject Player(Vector3 at, GameObject enemy = null)
    {
        var player = Body("Player", at, "Player");
        var movement = player.AddComponent<S_PlayerMovement>();
        movement.animation = player.AddComponent<Animator>();
        movement.enemy = enemy;
        return player;
    }

    static void BuildHub()
    {
        var manager = Make("GameManager", Vector3.zero).AddComponent<S_GameManager>();
        Portal("PortalLevel1", new Vector3(0, 0, 5), Maze);
        manager.Portal1 = Portal("Portal1", new Vector3(3, 0, 5), Blocks, false);
        manager.Portal2 = Portal("Portal2", new Vector3(6, 0, 5), Mirrors, false);
        manager.Portal3 = Portal("Portal3", new Vector3(9, 0, 5), Symbols, false);
        manager.Portal4 = Portal("Portal4", new Vector3(12, 0, 5), "Menu", false);
        manager.Portal4.GetComponent<S_SceneLoader>().isSpecial = true;
        manager.Canvas = Make("Canvas", Vector3.zero);
        manager.Canvas.AddComponent<S_Buttons>();
        manager.Canvas.SetActive(false);
        var player = Player(Vector3.zero);
        // The camera starts 3 units behind the player and 1 up. The pillar at z = -1.3 spans z
        // -1.5 to -1.1, which puts it between them.
        Make("Main Camera", new Vector3(0, 1, -3)).AddComponent<S_CameraMovement>().target = player.transform;
        Make("Pillar", new Vector3(0, 0.5f, -1.3f)).AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
    }

    static void BuildMaze()
    {
        var enemy = Body("Enemy", new Vector3(0, -1, 14), "Enemy");
        // At 0.125 s per frame this agent advances 0.25 per frame.
        enemy.AddComponent<NavMeshAgent>().speed = 2;
        var player = Player(new Vector3(0, -1, 0), enemy);
        enemy.AddComponent<S_MazeAI>().player = player;
        var goal = Make("MazeManager", new Vector3(-8, 0, 0));
        goal.AddComponent<BoxCollider>().isTrigger = true;
        var maze = goal.AddComponent<S_PM_Maze>();
        maze.player = player;
        maze.enemy = enemy;
        maze.Light = Light();
    }

    static void BuildBlocks()
    {
        Player(new Vector3(3, -1, 0));
        Block("BlockA", Vector3.zero);
        // BlockA's +z side spans z 0.45 to 0.55, and BlockB's box starts at z 0.5. The two are
        // touching from the first frame and, being on different roots, are reported as a contact.
        Block("BlockB", new Vector3(0, 0, 1));
        // The thin trigger spans x -1.25 to -0.75 and y -0.55 to -0.45. BlockA at the origin
        // misses it; once BlockA sits at x = -1 its box, y -0.5 to 0.5, overlaps it.
        var plate = Make("Plate", new Vector3(-1, -0.5f, 0));
        var trigger = plate.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(0.5f, 0.1f, 0.5f);
        plate.AddComponent<Renderer>().materials = new Material[1];
        Make("PlateLabel", plate.transform.position, parent: Make("PlateTop", plate.transform.position, parent: plate.transform).transform);
        var detector = plate.AddComponent<S_MoveBlock_Detector>();
        detector.forMat = plate;
        // Index 0 holds the off material and index 1 the on material.
        detector.mats = new[] { new Material { name = "PlateOff" }, new Material { name = "PlateOn" } };
        var manager = Make("PuzzleManager", Vector3.zero).AddComponent<S_PM_MovingBlock>();
        manager.maxPressurePlates = 1;
        manager.Light = Light();
    }

    /// <summary>A block with its four sides: North on +x pushes it -x, East on -z pushes +z, and so on round.</summary>
    static void Block(string name, Vector3 at)
    {
        var block = Solid<S_MoveBlock_Block>(name, at, "MovingBlock").transform;
        // The offsets run +x, -z, -x, +z, so sides i and (i + 2) % 4 face each other.
        Vector3[] offsets = { new(0.5f, 0, 0), new(0, 0, -0.5f), new(-0.5f, 0, 0), new(0, 0, 0.5f) };
        var sides = new S_MoveBlock_Collider[4];
        for (int i = 0; i < 4; i++)
        {
            // Each side is made at its world position and then parented to the block, so it moves
            // with the block. Sharing the block's root also keeps it out of contacts with its own
            // block.
            sides[i] = Solid<S_MoveBlock_Collider>(name + (BoxColliderDirection)i, at + offsets[i], "BoxColliderCardinal", block);
            sides[i].SelfDirection = (BoxColliderDirection)i;
            // Even indices sit on the x faces, so they are thin in x. Odd ones are thin in z.
            sides[i].GetComponent<BoxCollider>().size = i % 2 == 0 ? new Vector3(0.1f, 0.8f, 0.8f) : new Vector3(0.8f, 0.8f, 0.1f);
        }
        // For example, side 1 at -z gets side 3 at +z as its opposite.
        for (int i = 0; i < 4; i++) sides[i].OpposideCollider = sides[(i + 2) % 4].gameObject;
    }

    static S_Laser Laser(string name, Vector3 at, Transform parent = null)
    {
        var node = Make(name, at, parent: parent);
        node.AddComponent<LineRenderer>();
        return node.AddComponent<S_Laser>();
    }

    static void BuildMirrors()
    {
        Player(new Vector3(-1.5f, -1, 3));
        Laser("LaserSource", Vector3.zero).beingHit = true;
        var mirror = Solid<S_BlockRotatePlayerMovement>("Mirror", new Vector3(0, 0, 5), "Mirror").transform;
        // The first child of the mirror, which GetChild(0) in Turn reads back.
        Laser("MirrorNode", mirror.position, mirror);
        var target = Make("FinalTarget", new Vector3(5, 0, 5), "Mirror");
        target.AddComponent<BoxCollider>();
        Laser("FinalNode", target.transform.position, target.transform).finalNode = true;
        Make("Wall", new Vector3(0, 0, 10)).AddComponent<BoxCollider>();
        Make("MirrorPuzzleManager", Vector3.zero).AddComponent<S_PM_Mirror>().Light = Light();
    }

    static void BuildSymbols()
    {
        Player(new Vector3(0, -1, 0.5f));
        var button = Solid<S_SymbolColour>("SymbolButton", new Vector3(0, 0, 2), "SymbolButton");
        // Two material slots; the presses report slot 1.
        button.gameObject.AddComponent<Renderer>().materials = new Material[2];
        Make("Symbol", button.transform.position, parent: button.transform);
        button.Button = button.gameObject;
        button.correctColour = 2;
        button.Mats = new[] { "Green", "Red", "Blue", "Clear" }.Select(n => new Material { name = n }).ToList();
        var manager = Make("SymbolPuzzleManager", Vector3.zero).AddComponent<S_PM_SymbolPuzzleManager>();
        manager.MaxCorrectColors = 1;
        manager.Light = Light();
        // Three plain buttons at x = 2, 4 and 6.
        for (int i = 1; i <= 3; i++) Make($"CorrectButton{i}", new Vector3(2 * i, 0, 8)).AddComponent<ButtonPuzzle>();
    }
}
