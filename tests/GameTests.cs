/*
 * xUnit tests drive the game scripts through the Engine harness. Each test builds objects with the
 * Program builders, imported statically, or with the local wrappers that also activate them. It
 * then advances time with Engine.Step or Engine.Run and asserts on component fields, the active
 * scene, the save file or console output. The constructor clears the engine, the static events and
 * the save folder, and Dispose removes that folder, so no test sees another's objects, listeners
 * or files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;
using static Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A test for each thing the game does, with the objects wired as the scenes wire them and run
/// by the stand-in's frames. Each test starts on an empty engine with the scripts' static events
/// reset.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Points into this test's own folder; tests check whether this file exists to tell if a save
    /// happened.
    /// </summary>
    private readonly string savePath;

    public GameTests()
    {
        Engine.Reset();
        // Replacing the events with empty delegates drops listeners left by earlier tests'
        // objects, and lets tests use += without a null check.
        Clock.TimeSectionChange = delegate { };
        Clock.DayChange = delegate { };
        // Reset only after DayChange is emptied, so no leftover listener sees this assignment.
        Clock.DayNr = 0;
        NotebookTrigger.Enabled = delegate { };
        NotebookTrigger.Disabled = delegate { };
        // A fresh random folder per test keeps a save written by one test from being loaded by the
        // next.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        savePath = Path.Combine(Application.persistentDataPath, "save.json");
    }

    public void Dispose()
    {
        // Guarded because most tests never save, and then the folder is never created.
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
    }

    [Fact]
    public void ClockGoesDayNightDayAndCountsTheNewDay()
    {
        List<TimeSection> sections = new List<TimeSection>();
        int reported = -1;
        Clock.TimeSectionChange += section => sections.Add(section);
        Clock.DayChange += day => reported = day;
        Clock clock = new GameObject("Clock").AddComponent<Clock>();
        // Set before the first frame runs, so every frame uses a one-second day.
        clock._dayDuration = 1;

        Engine.Run(0.5f);
        Assert.Equal(TimeSection.Day, clock.TimeSection);
        Assert.Equal(90, clock.transform.eulerAngles.z, 0);

        // Run(2.1) brings the total to 2.6 seconds, which crosses one night and the start of the
        // next day, counted as day 1.
        Engine.Run(2.1f);
        Assert.Equal(new[] { TimeSection.Night, TimeSection.Day }, sections);
        Assert.Equal(1, Clock.DayNr);
        Assert.Equal(1, reported);
    }

    [Fact]
    public void MenuLoadsItsScenesAndQuittingSaves()
    {
        // Empty loaders let LoadScene switch activeScene without building any objects.
        SceneManager.scenes["LibraryScene"] = () => { };
        SceneManager.scenes["HowToPlay"] = () => { };

        new GameObject("Menu").AddComponent<MainMenu>().StartGame();
        Assert.Equal("LibraryScene", SceneManager.activeScene);
        new GameObject("Menu").AddComponent<MainMenu>().HowToPlay();
        Assert.Equal("HowToPlay", SceneManager.activeScene);

        // A manager must exist for QuitGame's save to reach a file.
        MakeManager();
        new GameObject("Menu").AddComponent<MainMenu>().QuitGame();
        Assert.False(Application.isPlaying);
        Assert.True(File.Exists(savePath));
    }

    [Fact]
    public void SaveWritesTheClockAndNotebookAndANewManagerLoadsThemBack()
    {
        Clock clock = new GameObject("Clock").AddComponent<Clock>();
        NotebookInteractScreen notebook = MakeNotebook();
        DataPersistenceManager manager = MakeManager();
        // The fields are set directly; SaveGame then writes them to savePath.
        clock._time = 25;
        clock.TimeSection = TimeSection.Night;
        notebook.allBurrow.list.Add(new Human("Ana", 1, "Atlas", 2));
        notebook.allLate.list.Add(new Human("Dan", 2, "Poems", 1));
        manager.SaveGame();

        // Reset clears every object but leaves the file on disk, so the new objects start blank
        // and can only get these values from the save.
        Engine.Reset();
        Clock loadedClock = new GameObject("Clock").AddComponent<Clock>();
        NotebookInteractScreen loadedNotebook = MakeNotebook();
        // The manager is made after the clock and notebook, as in the first half, so the loaded
        // data has objects to reach.
        MakeManager();
        Assert.Equal(25, loadedClock._time);
        Assert.Equal(TimeSection.Night, loadedClock.TimeSection);
        // The text is built from the name, the title and the fourth constructor argument. For
        // example, Human("Ana", 1, "Atlas", 2) reads "Ana - Atlas - return by day 2".
        Assert.Equal("Ana - Atlas - return by day 2", loadedNotebook.allBurrow.list.Single().String());
        Assert.Equal("Dan - Poems - return by day 1", loadedNotebook.allLate.list.Single().String());
    }

    [Fact]
    public void AMissingOrUnreadableSaveStartsANewGame()
    {
        // No file exists yet, so the manager starts from empty lists.
        Assert.Empty(MakeManager().gameData.allBurrow.list);

        Directory.CreateDirectory(Application.persistentDataPath);
        // Malformed JSON must not throw: the manager falls back to the defaults checked below
        // (time 0, Day, empty lists).
        File.WriteAllText(savePath, "{ not json");
        Engine.Reset();
        GameData data = MakeManager().gameData;
        Assert.Equal(0, data.Time);
        Assert.Equal(TimeSection.Day, data.TimeSection);
        Assert.Empty(data.allLate.list);
    }

    [Fact]
    public void TheNewestInteractableWinsAndOnlyAPerformedActionUsesIt()
    {
        GameObject player = MakePlayer(0, 0);
        NotebookInteractScreen notebook = MakeNotebook();
        GameObject shelf = MakeTrigger("Bookshelf", 0, 0);
        shelf.AddComponent<BookshelfInteract>();
        shelf.SetActive(true);
        // One frame lets the player register the shelf before the banner appears, so the banner is
        // the newer of the two.
        Engine.Step();
        GameObject banner = MakeTrigger("Banner", 0.5f, 0);
        banner.AddComponent<BannerInteract>().icon = MakeIcon(banner);
        banner.SetActive(true);
        Engine.Step();
        // Moving the shelf away makes the player leave its trigger while still inside the
        // banner's, which is half a unit off.
        shelf.transform.position = new Vector3(5, 0, 0);
        Engine.Step();

        InteractionDetector detector = player.GetComponent<InteractionDetector>();
        // A default context has performed false, so nothing happens and the notebook stays closed.
        detector.onInteract(new InputAction.CallbackContext());
        Assert.False(notebook.transform.GetChild(0).gameObject.activeSelf);
        detector.onInteract(new InputAction.CallbackContext { performed = true });
        Assert.True(notebook.transform.GetChild(0).gameObject.activeSelf);
        // No book shows the shelf's Interact was not used.
        Assert.False(player.GetComponent<PlayerInventory>().hasBook);
    }

    [Fact]
    public void TheBookshelfGivesOneBookAndShowsItsIconToThePlayerOnly()
    {
        GameObject player = MakePlayer(5, 0);
        GameObject shelf = MakeTrigger("Bookshelf", 0, 0);
        GameObject icon = Make("Icon", 0, 1, shelf);
        BookshelfInteract bookshelf = shelf.AddComponent<BookshelfInteract>();
        bookshelf.icon = icon;
        shelf.SetActive(true);
        // A second trigger overlapping the shelf must not show the icon; only the player at (0, 0)
        // turns it on.
        MakeTrigger("Visitor", 0, 0.5f).SetActive(true);
        Engine.Step();
        Assert.False(icon.activeSelf);
        player.transform.position = new Vector3(0, 0, 0);
        Engine.Step();
        Assert.True(icon.activeSelf);
        player.transform.position = new Vector3(5, 0, 0);
        Engine.Step();
        Assert.False(icon.activeSelf);

        bookshelf.Interact();
        Assert.True(player.GetComponent<PlayerInventory>().hasBook);
        // Log captures what the second Interact prints to the console.
        Assert.Contains("Bookshelf: You already have a book.", Log(bookshelf.Interact));
    }

    [Fact]
    public void TheVisitorWaitsForABookThenSignsTheNotebookAndLeaves()
    {
        PlayerInventory inventory = MakePlayer(20, 20).GetComponent<PlayerInventory>();
        NotebookInteractScreen notebook = MakeNotebook();
        // The visitor walks (0, 0), then (3, 0), then (3, 3), and two seconds are enough to reach
        // the last point.
        MakeWaypoints(new Vector2(0, 0), new Vector2(3, 0), new Vector2(3, 3));
        GameObject visitor = Make("NPC", 0, 0);
        visitor.AddComponent<Animator>();
        visitor.AddComponent<Rigidbody2D>();
        NPC npc = visitor.AddComponent<NPC>();
        NPC finished = null;
        npc.OnNpcFinished += n => finished = n;
        visitor.SetActive(true);

        Engine.Run(2);
        Assert.True(Vector3.Distance(npc.transform.position, new Vector3(3, 3, 0)) <= npc.reachDistance);
        npc.Interact();
        // Without a book the visitor stays at the last waypoint and nothing is written.
        Engine.Run(1);
        Assert.True(Vector3.Distance(npc.transform.position, new Vector3(3, 3, 0)) <= npc.reachDistance);
        Assert.Empty(notebook.allBurrow.list);

        inventory.hasBook = true;
        npc.Interact();
        Assert.False(inventory.hasBook);
        // The entry added to the notebook is one of the people from HoldingData.AllPeople,
        // compared by its text.
        Assert.Contains(HoldingData.AllPeople().list, h => h.String() == notebook.allBurrow.list.Single().String());
        Engine.Run(2);
        Assert.Same(npc, finished);
        // The engine's overloaded == is true for a destroyed object, which Assert.Null would not
        // detect.
        Assert.True(npc == null);
    }

    [Fact]
    public void TheBannerOpensTheNotebookWithARowPerPersonBelowItsTitle()
    {
        NotebookInteractScreen notebook = MakeNotebook();
        Human[] people = { new Human("Ana", 1, "Atlas", 2), new Human("Dan", 2, "Poems", 2), new Human("Ion", 3, "Maps", 1) };
        notebook.allBurrow.list.AddRange(people.Take(2));
        notebook.allLate.list.Add(people[2]);
        GameObject banner = MakeTrigger("Banner", 9, 9);
        banner.AddComponent<BannerInteract>().icon = MakeIcon(banner);
        banner.SetActive(true);
        // The banner stands far from any player; Interact is called directly, so no trigger is
        // needed.
        Engine.Step();

        banner.GetComponent<BannerInteract>().Interact();
        TMP_Text[] rows = UnityEngine.Object.FindObjectsOfType<TMP_Text>();
        Assert.Equal(people.Select(p => p.String()), rows.Select(r => r.text));
        // Borrowers stack down the left column from (-4, 2) and late ones down the right column
        // from (4, 2). Ana, Dan and Ion land at (-4, 2), (-4, 1) and (4, 2).
        Assert.Equal(new[] { "(-4.00, 2.00, 0.00)", "(-4.00, 1.00, 0.00)", "(4.00, 2.00, 0.00)" }, rows.Select(r => r.transform.position.ToString()));

        // Hiding the panel leaves no text rows for the search to find.
        notebook.transform.GetChild(0).gameObject.SetActive(false);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<TMP_Text>());
    }

    [Fact]
    public void OnANewDayBorrowersDueThatDayTurnLate()
    {
        NotebookInteractScreen notebook = MakeNotebook();
        // A frame runs first, so the notebook is past its first frame when the day changes.
        Engine.Step();
        Human[] people = { new Human("Ana", 1, "Atlas", 1), new Human("Dan", 2, "Poems", 1), new Human("Ion", 3, "Maps", 2) };
        notebook.allBurrow.list.AddRange(people);

        // Ana and Dan are due on day 1, so they move to the late list in their order. Ion is due
        // on day 2 and stays.
        Clock.DayNr = 1;
        Assert.Equal(people.Take(2), notebook.allLate.list);
        Assert.Equal(people.Skip(2), notebook.allBurrow.list);
    }

    [Fact]
    public void TheDoorOpensOnlyAtNightAndThenSavesAndGoesOutside()
    {
        SceneManager.scenes["OutsideScene"] = () => { };
        // This loader creates a new Clock, so loading the library later shows whether a fresh
        // clock reads the save.
        SceneManager.scenes["LibraryScene"] = () => new GameObject("Clock").AddComponent<Clock>();
        Clock clock = new GameObject("Clock").AddComponent<Clock>();
        MakeManager();
        GameObject door = MakeTrigger("Door", 0, 0);
        DoorInteract exit = door.AddComponent<DoorInteract>();
        door.SetActive(true);
        Engine.Step();

        // During the day the door does nothing: no scene loads and no file is written.
        exit.Interact();
        Assert.Null(SceneManager.activeScene);
        Assert.False(File.Exists(savePath));
        // Night plus a known time, so the later check proves the 25 came from the save.
        clock._time = 25;
        clock.TimeSection = TimeSection.Night;
        exit.Interact();
        Assert.Equal("OutsideScene", SceneManager.activeScene);
        Assert.True(File.Exists(savePath));

        // Back in the library, as when the enemy catches the player, the new clock loads the save.
        SceneManager.LoadScene("LibraryScene");
        Assert.Equal(25, UnityEngine.Object.FindObjectOfType<Clock>()._time);
    }

    [Fact]
    public void TheSpawnerKeepsOneEnemyAndChangesPrefabEachTime()
    {
        GameObject spawnerObject = Make("EnemySpawner", 0, 0);
        EnemySpawner spawner = spawnerObject.AddComponent<EnemySpawner>();
        spawner.spawnPoint = Make("SpawnPoint", 2, 3, spawnerObject).transform;
        // The two prefabs are made inactive and never activated, so only clones appear in the
        // scene.
        spawner.enemyPrefabs.Add(Make("Bat", 0, 0));
        spawner.enemyPrefabs.Add(Make("Ghost", 0, 0));
        spawnerObject.SetActive(true);

        string last = null;
        for (int i = 0; i < 4; i++)
        {
            // After the previous enemy is destroyed, none appears within 0.95 s, and exactly one
            // exists by 2.6 s.
            Engine.Run(0.95f);
            Assert.Empty(Clones());
            Engine.Run(1.65f);
            GameObject enemy = Clones().Single();
            Assert.Equal("(2.00, 3.00, 0.00)", enemy.transform.position.ToString());
            // Comparing with the previous name checks that consecutive spawns alternate between
            // the two prefabs.
            Assert.NotEqual(last, enemy.name);
            last = enemy.name;
            // Destroying the enemy lets the spawner make the next one, since it keeps at most one.
            UnityEngine.Object.Destroy(enemy);
        }
    }

    [Fact]
    public void TheEnemyPatrolsItsWaypointsInALoop()
    {
        MakeWaypoints(new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 2));
        GameObject enemyObject = Make("Enemy", 0, 0);
        Enemy enemy = enemyObject.AddComponent<Enemy>();
        enemyObject.SetActive(true);

        List<int> visited = new List<int>();
        for (int i = 0; i < 150; i++)
        {
            Engine.Step();
            // Finds the waypoint within reach of the enemy, or -1 while it travels between points.
            int near = Array.FindIndex(Waypoints.points, p => Vector3.Distance(p.position, enemy.transform.position) <= enemy.reachDistance);
            // Only a change of waypoint is recorded, so staying near one point over several frames
            // counts once.
            if (near >= 0 && (visited.Count == 0 || visited[^1] != near)) visited.Add(near);
        }
        // Going back to 0 after 2 shows the route loops instead of stopping at the last point.
        Assert.Equal(new[] { 0, 1, 2, 0, 1 }, visited.Take(5));
    }

    [Fact]
    public void TheEnemyCatchesAPlayerOnlyOnItsPlayerLayer()
    {
        SceneManager.scenes["LibraryScene"] = () => { };
        MakeWaypoints(new Vector2(0, 0), new Vector2(9, 0));
        MakePlayer(1, 0);
        GameObject enemyObject = Make("Enemy", 0, 0);
        Enemy enemy = enemyObject.AddComponent<Enemy>();
        // A mask with only bit 6 set; the first frame shows it does not match the player's layer.
        enemy.playerLayer = 1 << 6;
        enemyObject.SetActive(true);

        Engine.Step();
        Assert.Null(SceneManager.activeScene);
        // With the player's own layer in the mask, the next frame's catch loads the library.
        enemy.playerLayer = 1 << PlayerLayer;
        Engine.Step();
        Assert.Equal("LibraryScene", SceneManager.activeScene);
    }

    [Fact]
    public void TheArrowPointsDownAtATargetBelowAndStopsAtTheBorder()
    {
        Camera camera = MakeCamera();
        camera.gameObject.SetActive(true);
        GameObject canvas = Make("Canvas", 0, 0);
        RectTransform pointer = new GameObject("Pointer").AddComponent<RectTransform>();
        pointer.parent = canvas.transform;
        Arrow arrow = canvas.AddComponent<Arrow>();
        arrow.uiCamera = camera;
        // The book sits 20 units below the camera's centre, well outside its view.
        arrow.book = Make("Book", 0, -20).transform;
        canvas.SetActive(true);

        Engine.Step();
        Assert.Equal(270, pointer.localEulerAngles.z, 2);
        Assert.Equal(0, pointer.position.x, 2);
        // The border is 100 of the 1080 pixels that show the camera's 10 units.
        Assert.Equal(-5 + 100 * 10f / 1080, pointer.position.y, 2);
    }

    [Fact]
    public void EachCardPileStepsDiagonallyFromItsPrefab()
    {
        GameObject piles = Make("LibraryCards", 0, 0);
        LibraryCardInteraction cards = piles.AddComponent<LibraryCardInteraction>();
        // Every card in a list starts at the same spot; the piles are expected to spread them.
        cards.burrowed = new List<GameObject> { Make("Card", 1, 1), Make("Card", 1, 1), Make("Card", 1, 1) };
        cards.late = new List<GameObject> { Make("Card", 5, 1), Make("Card", 5, 1) };
        piles.SetActive(true);

        string[] positions = Enumerable.Range(0, 5).Select(i => piles.transform.GetChild(i).position.ToString()).ToArray();
        // Each card steps 0.5 left and down from the one before. The burrowed pile starts at (1,
        // 1) and the late pile at (5, 1), and children follow that order: burrowed first, then
        // late.
        Assert.Equal(new[] { "(1.00, 1.00, 0.00)", "(0.50, 0.50, 0.00)", "(0.00, 0.00, 0.00)", "(5.00, 1.00, 0.00)", "(4.50, 0.50, 0.00)" }, positions);
    }

    [Fact]
    public void ThePopupButtonClosesIt()
    {
        GenericInteractScreen popup = new GameObject("HowToPlay").AddComponent<GenericInteractScreen>();
        popup.onButtonClick();
        // The engine's == reports the destroyed object as null.
        Assert.True(popup.gameObject == null);
    }

    private static GameObject MakePlayer(float x, float y)
    {
        GameObject player = Program.MakePlayer();
        // The position is set before activation, so the player is already in place when it becomes
        // active.
        player.transform.position = new Vector3(x, y, 0);
        player.SetActive(true);
        return player;
    }

    private static void MakeWaypoints(params Vector2[] points)
    {
        // Activating the route makes Waypoints.points available to the walkers and to the patrol
        // test.
        Program.MakeWaypoints(points).SetActive(true);
    }

    // As the library holds it: titles at (-4, 3) and (4, 3), rows from one unit below them.
    private static NotebookInteractScreen MakeNotebook()
    {
        NotebookInteractScreen notebook = Program.MakeNotebook();
        notebook.transform.parent.gameObject.SetActive(true);
        return notebook;
    }

    private static DataPersistenceManager MakeManager()
    {
        DataPersistenceManager manager = Program.MakeManager();
        // Activation is what loads the save, as the load tests rely on.
        manager.gameObject.SetActive(true);
        return manager;
    }

    private static GameObject[] Clones()
    {
        // The engine names instantiated copies with a "(Clone)" suffix, which tells spawned
        // enemies from their prefabs.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name.EndsWith("(Clone)")).ToArray();
    }

    private static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // Console.Out is swapped for a string buffer and put back after the action runs.
        Console.SetOut(log);
        action();
        Console.SetOut(console);
        return log.ToString();
    }
}
