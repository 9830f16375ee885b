/*
 * Runs the game's scripts without a real engine: Main installs Build as the scene builder, loads
 * the menu scene "0", then turns each console line into held keys and frames through Run and
 * prints Describe's one-line summary, or a cannot-read message. The tests call Build and Run too,
 * so a typed session and a test take the same path. All timing in typed lines is counted in whole
 * frames of frameLength.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the engine's part: builds the objects that a scene would hold, feeds typed keys and runs
/// frames. All that happens in the game comes from the scripts in src/.
/// </summary>
public static class Scenes
{
    public const float frameLength = 1f / 60;

    public static void Main()
    {
        // Must be set before Load, which calls sceneBuilder to create the scene's objects.
        Engine.sceneBuilder = Build;
        Engine.Load("0");
        Console.WriteLine(Describe());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line) ? Describe() : "cannot read: " + line);
        }
    }

    /// <summary>Scene "0" is the menu; every other name is the one test level.</summary>
    public static void Build(string name)
    {
        // Any name other than "0" gets this same level, so scenes such as "1" and "12" differ only
        // in their name.
        if (name == "0")
        {
            new GameObject("Menu").AddComponent<Levels>();
            return;
        }
        var player = Make("Player", 0, 0, false, "Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<MeshRenderer>();
        var script = player.AddComponent<Player>();
        script.playerMaterial = new Material { name = "player" };
        script.shadowmeldMaterial = new Material { name = "shadowmeld" };
        // C# evaluates arguments left to right, so Switch is made before Door and comes first in
        // Engine.objects and in Describe's output.
        AddSwitch(Make("Switch", 1, 0, true), 0, AddDoor(Make("Door", 3, 0, false), DoorType.STANDARD));
        AddSwitch(Make("Switch2", -1, 1, true), -1, AddDoor(Make("Door2", -1, 3, false), DoorType.INVERTED));
        Make("Exit", 0, 2, true).AddComponent<Exit>();
        var box = Make("Box", 2.2f, 1.1f, false, "Box");
        box.AddComponent<Rigidbody>();
        box.AddComponent<Box>();
        var guard = Make("Guard", -3, -2, true);
        var enemy = guard.AddComponent<Enemy>();
        enemy.negX = -3;
        enemy.posX = 3;
        guard.AddComponent<Vision>();
        var guard2 = Make("Guard2", 5, 0, true);
        guard2.AddComponent<Enemy>().leftright = false;
        guard2.AddComponent<Vision>();
        Make("Laser", -2, 0, true).AddComponent<Laser>().intervals = true;
    }

    /// <summary>
    /// Every object gets a unit BoxCollider at height 0; it is a trigger for the switches, exit,
    /// guards and laser, and solid for the player, doors and box.
    /// </summary>
    static GameObject Make(string name, float x, float z, bool trigger, string tag = "Untagged")
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.position = new Vector3(x, 0, z);
        gameObject.AddComponent<BoxCollider>().isTrigger = trigger;
        return gameObject;
    }

    static GameObject AddDoor(GameObject gameObject, DoorType doorType)
    {
        var door = gameObject.AddComponent<Door>();
        door.doorType = doorType;
        door.numSwitches = 1;
        door.numDepressedSwitches = 1;
        return gameObject;
    }

    static void AddSwitch(GameObject gameObject, float timeToStayPressed, GameObject door)
    {
        gameObject.AddComponent<SpriteRenderer>();
        var button = gameObject.AddComponent<Switch>();
        button.timeToStayPressed = timeToStayPressed;
        button.doorInstance = door;
        button.pressedMaterial = new Material { name = "pressed" };
        button.dePressedMaterial = new Material { name = "depressed" };
    }

    /// <summary>
    /// Runs one typed line: KEY [SECONDS], wait SECONDS or level NAME. False where it cannot be read.
    /// </summary>
    public static bool Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words.Length > 2) return false;
        if (words[0] == "level" && words.Length == 2)
        {
            // Only the menu scene holds a Levels script; in any other scene this line cannot be
            // read.
            var menu = Engine.objects.Select(o => o.GetComponent<Levels>()).FirstOrDefault(l => l != null);
            if (menu == null) return false;
            menu.loadLevel(words[1]);
            // A scene asked for with SceneManager.LoadScene only loads at the end of a frame,
            // hence the one frame here.
            Engine.Frame(frameLength);
            return true;
        }
        float seconds = frameLength;
        // Invariant culture reads "0.3" with a dot in every locale; a negative or unreadable
        // duration rejects the line.
        if (words.Length == 2 && !(float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0))
            return false;
        if (words[0] == "wait" && words.Length == 2)
        {
            Frames(seconds);
            return true;
        }
        // Only exact, case-sensitive KeyCode names pass, which also keeps out numbers that
        // Enum.Parse would accept.
        if (!Enum.GetNames<KeyCode>().Contains(words[0])) return false;
        Engine.Hold(Enum.Parse<KeyCode>(words[0]));
        // The key stays held for every frame of the duration and is then released, so GetKeyDown
        // is true only on the first of them.
        Frames(seconds);
        Engine.ReleaseKeys();
        return true;
    }

    static void Frames(float seconds)
    {
        // The count is the duration divided by 1/60, rounded: "wait 0.3" runs 18 frames, a bare
        // key 1 frame and "wait 0.005" none.
        for (int frame = 0; frame < Math.Round(seconds / frameLength); frame++) Engine.Frame(frameLength);
    }

    /// <summary>The scene and each of its objects, with the player's and the switches' state.</summary>
    public static string Describe()
    {
        var text = "scene " + SceneManager.GetActiveScene().name;
        foreach (var gameObject in Engine.objects)
        {
            // Positions print with one decimal through Vector3's ToString, so x = 0.96 shows as
            // 1.0.
            text += $" | {gameObject.name} {gameObject.transform.position}";
            var player = gameObject.GetComponent<Player>();
            if (player) text += $" {player.playerState} {gameObject.tag} inGoal={player.inGoal}";
            var button = gameObject.GetComponent<Switch>();
            if (button) text += " " + button.state;
        }
        return text;
    }
}
