/*
 * Runs the game from the console: Main registers a builder per scene with SceneManager, loads the
 * menu, then feeds each typed line to Handle until input ends or Application.isPlaying turns
 * false. Handle looks up the current scene's scripts on every command, since a scene load replaces
 * them. Builders make inactive roots through Make and activate them together at the end, so Awake
 * and OnEnable run only then, in the order given to Activate. Game time passes only inside
 * commands: go steps frame by frame and wait runs a set span.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the engine's part: builds each scene's objects as the editor's scenes hold them, runs
/// frames and turns typed lines into the player's input.
/// </summary>
public static class Program
{
    /// <summary>
    /// Layer index of the player; Outside shifts it into the mask 1 &lt;&lt; 3 = 8, which
    /// OverlapCircle tests against 1 &lt;&lt; layer of each collider.
    /// </summary>
    public const int PlayerLayer = 3;

    public static void Main()
    {
        // AddComponent on the inactive root does not wake MainMenu; Activate is what runs its
        // Awake and OnEnable.
        SceneManager.scenes["MainMenu"] = () => Activate(Make("MainMenu", 0, 0).AddComponent<MainMenu>().gameObject);
        SceneManager.scenes["LibraryScene"] = Library;
        SceneManager.scenes["OutsideScene"] = Outside;
        SceneManager.scenes["HowToPlay"] = HowToPlay;
        SceneManager.LoadScene("MainMenu");
        Console.WriteLine("Type start, howto, quit, go NAME, e, close, wait SECONDS or look.");
        while (Application.isPlaying)
        {
            string line = Console.ReadLine();
            // Null means input has ended; without quitting here, line.Trim() would throw.
            if (line == null)
            {
                Quit();
                break;
            }
            // A count of 2 keeps the rest of the line as one argument: "go Waypoint1" gives two
            // words, a bare "go" gives one and falls to the default case, and an empty line is
            // reported as unknown.
            Handle(line.Trim().Split(' ', 2));
        }
    }

    private static void Handle(string[] words)
    {
        MainMenu menu = UnityEngine.Object.FindObjectOfType<MainMenu>();
        InteractionDetector player = UnityEngine.Object.FindObjectOfType<InteractionDetector>();
        switch (words[0])
        {
            case "start":
            case "howto":
                if (menu == null) Console.WriteLine("There is no menu here.");
                else if (words[0] == "start") menu.StartGame();
                else menu.HowToPlay();
                break;
            case "quit":
                Quit();
                break;
            case "go" when words.Length == 2:
                Go(words[1]);
                break;
            case "e":
                if (player == null) Console.WriteLine("There is no player here.");
                else player.onInteract(new InputAction.CallbackContext { performed = true });
                break;
            case "close":
                Close();
                break;
            // InvariantCulture parses "1.5" alike on every locale. Run stops half a step short:
            // wait 0.01 runs no frame, wait 0.02 runs one, and zero or less runs none.
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.Run(seconds);
                break;
            case "look":
                Look();
                break;
            default:
                Console.WriteLine("Unknown command: " + string.Join(" ", words));
                break;
        }
    }

    private static void Quit()
    {
        MainMenu menu = UnityEngine.Object.FindObjectOfType<MainMenu>();
        if (menu != null) menu.QuitGame();
        else Application.Quit();
    }

    // The player walks at 5 units a second to the named object and stops on it.
    private static void Go(string name)
    {
        // Exact name over active objects, children included, so Waypoint0 is a valid target; of
        // duplicate names the one created first wins.
        Transform target = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.gameObject.name == name);
        PlayerInventory player = UnityEngine.Object.FindObjectOfType<PlayerInventory>();
        if (target == null || player == null)
        {
            Console.WriteLine("There is no " + (player == null ? "player" : name) + " here.");
            return;
        }
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        // Also stops if the player or the target is destroyed, which makes it equal null, or once
        // the game quits.
        while (Application.isPlaying && body != null && target != null && Vector3.Distance(body.transform.position, target.position) > 0.01f)
        {
            Vector3 way = target.position - body.transform.position;
            // Speed is 5 units a second, cut on the last step to cover the gap exactly: 0.04 units
            // away gives 2 units a second over one 0.02 s step. Ten units take 100 steps, 2
            // seconds of game time.
            body.velocity = way.normalized * Math.Min(5f, way.magnitude / Time.fixedDeltaTime);
            // Each step is a full frame, so triggers fire and scripts update along the way.
            Engine.Step();
        }
        if (body != null) body.velocity = Vector2.zero;
    }

    private static void Close()
    {
        // The page is found only while shown, as MakeNotebook hides it; with both open, only the
        // page closes this time.
        NotebookTrigger page = UnityEngine.Object.FindObjectOfType<NotebookTrigger>();
        GenericInteractScreen popup = UnityEngine.Object.FindObjectOfType<GenericInteractScreen>();
        if (page != null) page.gameObject.SetActive(false);
        else if (popup != null) popup.onButtonClick();
        else Console.WriteLine("Nothing is open.");
    }

    private static void Look()
    {
        Console.WriteLine("Scene: " + SceneManager.activeScene);
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            float angle = t.eulerAngles.z;
            Console.WriteLine("  " + t.gameObject.name + " " + t.position + (angle != 0 ? " rotated " + angle.ToString("F0", CultureInfo.InvariantCulture) : ""));
        }
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
        {
            Console.WriteLine("  text: " + text.text);
        }
    }

    // A root is made inactive, so its scripts wake only when the scene activates it.
    public static GameObject Make(string name, float x, float y, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent == null) go.SetActive(false);
        // Position is set after the parent and is in world space: Burrowed at (-4, 3) under the
        // page at (0, 0) lands at world (-4, 3).
        go.transform.parent = parent?.transform;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    private static void Activate(params GameObject[] roots)
    {
        foreach (GameObject root in roots) root.SetActive(true);
    }

    public static Camera MakeCamera()
    {
        GameObject camera = Make("Main Camera", 0, 0);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        return camera.AddComponent<Camera>();
    }

    public static GameObject MakeWaypoints(params Vector2[] points)
    {
        GameObject waypoints = Make("Waypoints", 0, 0);
        // Child order is path order; Waypoints fills its static points in Awake, which runs on
        // activation, after all children exist.
        for (int i = 0; i < points.Length; i++) Make("Waypoint" + i, points[i].x, points[i].y, waypoints);
        waypoints.AddComponent<Waypoints>();
        return waypoints;
    }

    public static GameObject MakePlayer()
    {
        GameObject player = Make("Player", 0, 0);
        player.tag = "Player";
        player.layer = PlayerLayer;
        player.AddComponent<PlayerInventory>();
        player.AddComponent<InteractionDetector>();
        player.AddComponent<Collider2D>();
        player.AddComponent<Rigidbody2D>();
        return player;
    }

    public static GameObject MakeTrigger(string name, float x, float y)
    {
        GameObject go = Make(name, x, y);
        // Default radius is 0.5 on both sides, so a trigger fires once the player's center is
        // within 1 unit of this one.
        go.AddComponent<Collider2D>();
        return go;
    }

    public static GameObject MakeIcon(GameObject owner)
    {
        return Make(owner.name + "Icon", owner.transform.position.x, owner.transform.position.y + 1, owner);
    }

    // The notebook under its parent: the hidden screen as child 0, with the titles on it, and the
    // row prefab beside it.
    public static NotebookInteractScreen MakeNotebook()
    {
        GameObject holder = Make("NotebookHolder", 0, 0);
        GameObject notebook = Make("Notebook", 0, 0, holder);
        GameObject page = Make("NotebookScreen", 0, 0, notebook);
        page.AddComponent<NotebookTrigger>();
        page.SetActive(false);
        GameObject row = Make("Row", 0, 0, holder);
        row.AddComponent<TMP_Text>();
        row.SetActive(false);
        NotebookInteractScreen screen = notebook.AddComponent<NotebookInteractScreen>();
        screen.textPrefab = row;
        screen.burrowed = Make("Burrowed", -4, 3, page);
        screen.late = Make("Late", 4, 3, page);
        screen.extraFromTitle = new Vector2(0, -1);
        return screen;
    }

    public static DataPersistenceManager MakeManager()
    {
        DataPersistenceManager manager = Make("DataPersistenceManager", 0, 0).AddComponent<DataPersistenceManager>();
        // fileName is private, so reflection sets it; under any other field name GetField gives
        // null and SetValue throws.
        typeof(DataPersistenceManager).GetField("fileName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, "save.json");
        return manager;
    }

    private static void Library()
    {
        Camera camera = MakeCamera();
        GameObject clock = Make("Clock", 7, 4);
        clock.AddComponent<Clock>();
        GameObject door = MakeTrigger("Door", 0, -4);
        door.AddComponent<DoorInteract>().icon = MakeIcon(door);

        GameObject holder = MakeNotebook().transform.parent.gameObject;

        GameObject player = MakePlayer();
        GameObject banner = MakeTrigger("Banner", 6, 3);
        banner.AddComponent<BannerInteract>().icon = MakeIcon(banner);
        GameObject shelf = MakeTrigger("Bookshelf", -6, 2);
        shelf.AddComponent<BookshelfInteract>().icon = MakeIcon(shelf);
        GameObject waypoints = MakeWaypoints(new Vector2(8, -3), new Vector2(4, -3), new Vector2(2, 0));
        GameObject npc = MakeTrigger("NPC", 8, -3);
        npc.AddComponent<NPC>().icon = MakeIcon(npc);
        npc.AddComponent<Animator>();
        npc.AddComponent<Rigidbody2D>();

        GameObject canvas = Make("Canvas", 0, 0);
        canvas.AddComponent<Canvas>();
        // Pointer starts active but sits under the inactive canvas until that is activated; its
        // RectTransform replaced the Transform, so that is what gets parented.
        new GameObject("Pointer").AddComponent<RectTransform>().parent = canvas.transform;
        Arrow arrow = canvas.AddComponent<Arrow>();
        arrow.uiCamera = camera;
        arrow.book = shelf.transform;
        arrow.customer = npc.transform;

        GameObject cards = Make("LibraryCards", -7, -3);
        LibraryCardInteraction piles = cards.AddComponent<LibraryCardInteraction>();
        // These card roots are not passed to Activate, so they stay inactive and unseen until a
        // script activates them.
        piles.burrowed = new List<GameObject> { Make("BorrowedCard", -7, -1), Make("BorrowedCard", -7, -1), Make("BorrowedCard", -7, -1) };
        piles.late = new List<GameObject> { Make("LateCard", -4, -1), Make("LateCard", -4, -1) };

        GameObject manager = MakeManager().gameObject;

        // Roots wake in this order; FindObjectsOfType in an Awake or OnEnable sees only roots
        // already active, and the manager, last, sees all.
        Activate(camera.gameObject, clock, door, holder, player, banner, shelf, waypoints, npc, canvas, cards, manager);
    }

    private static void Outside()
    {
        Camera camera = MakeCamera();
        GameObject waypoints = MakeWaypoints(new Vector2(-5, 3), new Vector2(5, 3), new Vector2(5, -3), new Vector2(-5, -3));
        GameObject player = MakePlayer();
        GameObject spawner = Make("EnemySpawner", 0, 0);
        EnemySpawner enemySpawner = spawner.AddComponent<EnemySpawner>();
        enemySpawner.spawnPoint = Make("SpawnPoint", -5, 3, spawner).transform;
        foreach (string name in new[] { "Bat", "Ghost" })
        {
            // Prefab roots are never activated, so they neither act nor show in look; Instantiate
            // copies come out active.
            GameObject prefab = Make(name, 0, 0);
            prefab.AddComponent<Enemy>().playerLayer = 1 << PlayerLayer;
            enemySpawner.enemyPrefabs.Add(prefab);
        }
        Activate(camera.gameObject, waypoints, player, spawner);
    }

    private static void HowToPlay()
    {
        GameObject popup = Make("HowToPlay", 0, 0);
        popup.AddComponent<GenericInteractScreen>();
        popup.AddComponent<TMP_Text>().text = "Take a book from the shelf to the visitor, read the notebook on the banner, leave by the door at night.";
        Activate(popup);
    }
}
