// The start: does the engine's part on the stand-in of stubs/. It builds the two scenes in code, in
// place of the engine's scene files, loads the main menu and reads commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Type = Item.ItemType;

/// <summary>
/// Each builder below creates one scene's objects directly; Host.Load runs the builder registered
/// for a build index and wakes the objects only after the builder returns.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Index 0 is the scene Main loads first; a later SceneManager.LoadScene(1) takes effect at
        // the end of the frame it is called in.
        Host.Register(0, Menu);
        Host.Register(1, Game);
    }

    /// <summary>Adds a component and sets its fields as the scene file would.</summary>
    static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
    {
        // The fields array alternates names and values, so ("center", c, "size", s) sets two
        // fields on the new component; a name that is not an instance field of T leaves GetField
        // null, and the call then throws. While Host.Load runs a builder, the wake inside
        // AddComponent is held back, so Awake later sees the values set here.
        var component = gameObject.AddComponent<T>();
        for (var i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, fields[i + 1]);
        return component;
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var made = new GameObject(name);
        // A null parent gives a root object; the position is set after parenting, so x, y and z
        // are local to the parent.
        made.transform.SetParent(parent?.transform);
        made.transform.localPosition = new Vector3(x, y, z);
        return made;
    }

    /// <summary>
    /// The collider is square in plan, with width used for both x and z. For Box(player, 1, 1, 2),
    /// the box is 1 by 2 by 1 and centred 1 up, so it reaches from the object's origin to 2 above
    /// it.
    /// </summary>
    static void Box(GameObject gameObject, float y, float width, float height, bool trigger = false) =>
        Add<BoxCollider>(gameObject, "center", new Vector3(0, y, 0), "size", new Vector3(width, height, width), "isTrigger", trigger);

    /// <summary>
    /// Each system sits on its own named child object, so one character can carry several systems.
    /// </summary>
    static ParticleSystem Particles(string name, GameObject parent) => Make(name, parent).AddComponent<ParticleSystem>();

    /// <summary>
    /// Each call makes new clips that carry only a name; the single-sound fields below take element
    /// 0 of a one-name call.
    /// </summary>
    static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip { name = n }).ToArray();

    /// <summary>The menu canvas: open in the main menu, closed as the game's pause menu, whose help panel holds Help.</summary>
    static void Canvas(bool game)
    {
        var canvas = new GameObject("Menu");
        var panel = Make("MenuPanel", canvas);
        var help = Make("HelpPanel", canvas);
        var helpText = help.AddComponent<Text>();
        var win = Make("WinText", canvas);
        win.AddComponent<Text>().text = "Home, sweet home!";
        // The exit button is a child of the menu panel, so it is shown and hidden with the panel.
        Add<MainMenu>(canvas, "menuPanel", panel, "helpPanel", help, "winText", win, "exitButton", Make("ExitButton", panel));
        if (game)
            Add<Help>(help, "text", helpText);
        else
            helpText.text = "Carry home what you like, wave to your neighbours and make your house a home.";
        // SetActive here runs while the scene is being built, when Host.Wake returns at once, so
        // it causes no early Awake. The menu panel starts shown only in the main menu, and the
        // help and win panels start hidden in both scenes.
        panel.SetActive(!game);
        help.SetActive(false);
        win.SetActive(false);
    }

    public static void Menu()
    {
        Canvas(false);
        var walker = Make("Walker");
        walker.AddComponent<NavMeshAgent>();
        // The goal is a bare root object at (6, 0, 4) with no components; only its transform is
        // handed to the Navigator.
        Add<Navigator>(walker, "goal", Make("Goal", null, 6, 0, 4).transform);
    }

    public static void Game()
    {
        var config = Make("AudioConfig");
        Add<AudioConfig>(config, "collisionSounds", Clips("thud", "clack"), "getHitSounds", Clips("ouch", "oof"),
            "neighbourFaintSound", Clips("faint")[0], "neighborHello", Clips("hello")[0], "neighborAngry", Clips("grr")[0],
            "enjoymentSounds", Clips("yay", "aah"), "unEnjoymentSound", Clips("ugh")[0]);

        // One highlight prefab is shared by every lit collectible; lit = false gives null, as for
        // Junk.
        var highlight = Host.Prefab("Highlight").transform;
        // Each collectible is a prefab, so it does not run in the scene until Instantiate copies
        // it. The copy takes the Rigidbody, the box and the sound script along with the
        // BasicCollectible fields.
        GameObject Collectible(string name, Type type, float value, bool lit = true)
        {
            var item = Host.Prefab(name);
            Add<BasicCollectible>(item, "itemType", type, "itemValue", value, "hilightPrefab", lit ? highlight : null);
            item.AddComponent<Rigidbody>();
            Box(item, 0.25f, 0.5f, 0.5f);
            item.AddComponent<CollisionSounds>();
            return item;
        }
        GameObject[] furniture = { Collectible("Sofa", Type.InteriorDesign, 20), Collectible("Stool", Type.InteriorDesign, -10),
            Collectible("Radio", Type.Entertainment, 15), Collectible("Photo", Type.Family, 10), Collectible("Vase", Type.Decoration, 10),
            Collectible("Bed", Type.Bed, 25), Collectible("Junk", Type.Generic, 5, false) };
        // Spawner i sits at x = 3 − 6i, so the first is at x = 3 and the second at x = −3, both at
        // z = 3 and half a unit up. Plot gets two spawners over the whole furniture array, Park
        // gets one flower spawner, and Road gets none.
        GameObject Tile(string name, params GameObject[][] spawns)
        {
            var tile = Host.Prefab(name);
            // The ground box is 10 by 0.1 by 10 and centred at y = −0.05, so its top lies at y =
            // 0, level with the tile's origin; its 10 matches the tileWidth and tileHeight given
            // to World.
            Box(tile, -0.05f, 10, 0.1f);
            for (var i = 0; i < spawns.Length; i++)
                Add<ObjectSpawner>(Make("Spawner", tile, 3 - 6 * i, 0.5f, 3), "probability", 0.7f, "objects", spawns[i]);
            return tile;
        }

        var home = Host.Prefab("Home");
        home.AddComponent<Home>();
        // The trigger is 8 by 3 by 8 and centred 1.5 up, so it spans y = 0 to 3. The solid floor
        // is a separate child, so the floor is not a trigger.
        Box(home, 1.5f, 8, 3, true);
        Box(Make("Floor", home), -0.05f, 10, 0.1f);

        var neighbour = Host.Prefab("Neighbour");
        // The Animator sits on the child Model, and the hello behaviour is registered on it under
        // the name "sayingHello".
        var animator = Make("Model", neighbour).AddComponent<Animator>();
        animator.AddBehaviour("sayingHello", new NeigbourHelloBehaviour());
        Add<Neighbor>(neighbour, "blood", Particles("Blood", neighbour), "hearts", Particles("Hearts", neighbour),
            "angry", Particles("Angry", neighbour), "animator", animator);
        neighbour.AddComponent<NavMeshAgent>();
        Add<Rigidbody>(neighbour, "isKinematic", true);
        Box(neighbour, 1, 1, 2, true);
        neighbour.AddComponent<AudioSource>();

        var world = Make("World");
        // The grid is 4 columns by 3 rows of 10 by 10 tiles, 40 by 30 units in all. The neighbour,
        // fox, cat and home passed here are prefabs, which do not run until copied.
        Add<World>(world, "tilePrefabs", new[] { Tile("Plot", furniture, furniture), Tile("Park", new[] { Collectible("Flower", Type.Garden, 10) }), Tile("Road") },
            "worldWidth", 4, "worldHeight", 3, "tileWidth", 10f, "tileHeight", 10f,
            "neighbor", neighbour, "fox", Collectible("Fox", Type.Pet, 15), "cat", Collectible("Cat", Type.Pet, 15), "home", home);
        world.AddComponent<NavMeshSurface>();

        // The home stands on the middle cell: column 4 / 2, row 3 / 2.
        var player = Make("Player", null, 20, 0, 10);
        var body = Make("Body", player);
        GameObject Hand(string side, float x)
        {
            var hand = Make(side + "Hand", body, x, 1.2f, 1);
            // As a layer mask, 1 holds only layer 0; the player's own parts are moved to layer 9
            // below, so they fall outside it.
            Add<Grabber>(hand, "layersGrabbed", (LayerMask)1);
            Add<Rigidbody>(hand, "isKinematic", true);
            Box(hand, 0, 0.3f, 0.3f);
            return hand;
        }
        var (left, right) = (Hand("Left", -0.4f), Hand("Right", 0.4f));
        // Each shoulder has its hand's x and height but sits at z = 0, one unit behind the hand.
        Add<HandController>(body, "leftHandOrigin", Make("LeftShoulder", body, -0.4f, 1.2f).transform, "leftHandTarget", left.transform,
            "rightHandOrigin", Make("RightShoulder", body, 0.4f, 1.2f).transform, "rightHandTarget", right.transform);
        Add<Player>(player, "sweat", Particles("Sweat", player), "hearts", Particles("Hearts", player), "leftHand", left.transform, "rightHand", right.transform);
        Add<CharacterMover>(player, "animator", body.AddComponent<Animator>());
        Add<Rigidbody>(player, "mass", 70f, "drag", 4f);
        Box(player, 1, 1, 2);
        player.AddComponent<AudioSource>();
        Add<Attractor>(player, "button", KeyCode.Q, "position", new Vector3(0, 0.5f, 2), "layerMask", (LayerMask)1, "attractForce", 20f);
        Make("HomeArrow", player, 0, 2.5f).AddComponent<HomeArrow>();
        // Layers are set after the components are added, but nothing has woken yet, so every
        // script sees layer 9 from Awake on.
        foreach (var part in new[] { player, body, left, right })
            part.layer = 9;

        var ui = Make("UI");
        Add<UI>(ui, "homelinessMeter", Make("Meter", ui).AddComponent<Slider>(), "homelinessText", Make("Percent", ui).AddComponent<Text>());
        // The game gets the same menu canvas, used as the pause menu and hidden at start.
        Canvas(true);
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // Parsing and formatting then use '.' whatever the machine's locale, so "mouse 0.5 -1" and
        // the printed times read the same everywhere.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // An optional first argument seeds the game's single generator, so the same seed and the
        // same commands give the same run.
        if (args.Length > 0)
            UnityEngine.Random.InitState(int.Parse(args[0]));
        Scenes.Register();
        Host.Load(0);
        // shown remembers the World last printed, so a layout is printed once per World, and again
        // after a new game builds another World.
        World shown = null;
        string line;
        // The loop ends at the end of input or once Application.Quit has set Host.quit.
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            // An empty line leaves words empty, so words[0] throws and the line is reported as
            // unknown, like every command that fails.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words[0])
                {
                    // Key names must match KeyCode's case, so "press W" works and "press w"
                    // throws. A key stays held until its release command.
                    case "press": Host.Press(Enum.Parse<KeyCode>(words[1])); break;
                    case "release": Host.Release(Enum.Parse<KeyCode>(words[1])); break;
                    // The axis values stay as set until the next mouse command.
                    case "mouse": Host.Mouse(float.Parse(words[1]), float.Parse(words[2])); break;
                    // "click X" calls the public method OnXClicked on the first live MainMenu.
                    // With no MainMenu or no such method, the call throws and the catch reports
                    // the line. An exception inside the called method also arrives here, wrapped,
                    // and is reported the same way.
                    case "click": typeof(MainMenu).GetMethod("On" + words[1] + "Clicked").Invoke(GameObject.FindObjectsOfType<MainMenu>()[0], null); break;
                    case "run":
                        // A pending scene load happens at the end of a frame, so a run can start
                        // in one scene and end in another; quitting stops the count early.
                        for (var i = int.Parse(words[1]); i > 0 && !Host.quit; i--)
                            Host.Frame();
                        // These checks use Object's bool and != operators, so a destroyed World
                        // counts as absent.
                        if (World.instance && World.instance != shown)
                            ShowWorld(shown = World.instance);
                        Console.WriteLine(Status());
                        break;
                    default: throw new FormatException();
                }
            }
            catch (Exception)
            {
                Console.WriteLine("unknown command: " + line);
            }
        }
    }

    static void ShowWorld(World world)
    {
        for (var i = 0; i < world.transform.childCount; i++)
            Console.WriteLine($"{world.transform.GetChild(i).name} at {world.transform.GetChild(i).position}");
        // Concat<Component> joins the two arrays under their common base type. Only live objects
        // are found, so prefabs kept out of the scene are not listed.
        foreach (var spawned in GameObject.FindObjectsOfType<Neighbor>().Concat<Component>(GameObject.FindObjectsOfType<CollectibleItem>()))
            Console.WriteLine($"{spawned.name} spawned at {spawned.transform.position}");
    }

    static string Status()
    {
        // Time.time grows by 0.02 per frame at timeScale 1, so "run 50" from the start prints
        // t=1.00.
        var status = $"t={Time.time:0.00} scene={SceneManager.GetActiveScene().buildIndex} timeScale={Time.timeScale} cursor={Cursor.lockState}";
        if (Player.instance)
        {
            var p = Player.instance;
            // The 0.## format prints 12.5 as "12.5" and 12 as "12".
            status += $" player={p.transform.position} facing={p.transform.forward} homeliness={p.homeliness:0.##} carrying={p.isCarryingItem}"
                + $" items=[{string.Join(" ", p.itemAmounts.Select(e => e.Key + ":" + e.Value))}]";
        }
        // Only Text on live objects is found, so a hidden panel such as the win text appears only
        // once it is activated. Line breaks become "/" to keep the status on one line.
        status += $" texts=[{string.Join(" | ", GameObject.FindObjectsOfType<Text>().Select(t => t.text.Replace("\n", "/")))}]";
        foreach (var neighbour in GameObject.FindObjectsOfType<Neighbor>())
            status += $" neighbour={neighbour.transform.position}/{neighbour.health}";
        return status;
    }
}
