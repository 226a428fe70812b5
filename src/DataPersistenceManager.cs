/*
 * Saves and loads game state through one manager that persists across scenes. GameData carries the
 * people lists, the clock time and the time section. Each active MonoBehaviour implementing
 * IDataPersistence copies its state into or out of GameData. Loading reads the file through
 * FileDataHandler, falls back to a fresh GameData, then pushes it to each object. Saving gathers
 * state from each object and then writes the file. The manager reloads for every newly loaded
 * scene and saves on quit and when DoorInteract changes scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using System;

[Serializable]
public class GameData
{
    public PeopleList allPeople;
    public PeopleList allBurrow;
    public PeopleList allLate;

    public float Time;

    public TimeSection TimeSection;

    public Human killTarget;

    /// <summary>
    /// Used when no save exists: empty lists, time 0 and Day.
    /// </summary>
    public GameData() {
        allPeople = new PeopleList();
        allBurrow = new PeopleList();
        allLate = new PeopleList();
        Time = 0;
        TimeSection = TimeSection.Day;
    }
}
public class DataPersistenceManager : MonoBehaviour
{
    public GameData gameData;
    private List<IDataPersistence> dataPersistenceList;

    public static DataPersistenceManager instance {get; private set;}

    [SerializeField] private string fileName;
    private FileDataHandler dataHandler;

    private void Awake()
    {
        // Keeps a single instance; a later duplicate destroys itself before touching any state.
        if (instance != null)
        {
            Debug.LogError("Prea multi Data Manageri sange");
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);

        // Persistence objects are found here, and again for each scene loaded later.
        dataPersistenceList = FindAllDataPersistenceObjects();
        Debug.Log($"{dataPersistenceList.Count()}");
        // The file lives under Application.persistentDataPath with the name set in the inspector.
        dataHandler = new FileDataHandler(Application.persistentDataPath, fileName);
        LoadGame();
    }
    public void NewGame()
    {
        gameData = new GameData();
    }


    public void LoadGame()
    {
        gameData = dataHandler.Load();
        // Null means the file is missing or could not be read or parsed.
        if (gameData == null)
        {
            Debug.Log("No data, new game used instead");
            NewGame();
        }
       
        foreach (IDataPersistence dataPersistenceObj in dataPersistenceList)
        {
            dataPersistenceObj.LoadData(gameData);
        }
        foreach (Human human in gameData.allPeople.list)
        {
            Debug.Log("Loaded : " + human.String());
        }
        foreach (Human human in gameData.allBurrow.list)
        {
            Debug.Log("Loaded : " + human.String());
        }
        foreach (Human human in gameData.allLate.list)
        {
            Debug.Log("Loaded : " + human.String());
        }

    }
    private void Start()
    {
        // This scene's objects were loaded in Awake; each scene loaded later replaces the list,
        // so its objects are loaded and saved, and destroyed ones are dropped.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        dataPersistenceList = FindAllDataPersistenceObjects();
        LoadGame();
    }

    private List<IDataPersistence> FindAllDataPersistenceObjects()
    {
        // OfType filters the found components down to those implementing the interface.
        IEnumerable<IDataPersistence> dataPersistenceObjects = FindObjectsOfType<MonoBehaviour>().OfType<IDataPersistence>();

        return new List<IDataPersistence>(dataPersistenceObjects);
    }
    public void SaveGame()
    {

        foreach (IDataPersistence dataPersistenceObj in dataPersistenceList)
        {
            // Passed by ref so an object may replace the GameData instance as well as fill it.
            dataPersistenceObj.SaveData(ref gameData);
        }
        foreach (Human human in gameData.allPeople.list)
        {
            Debug.Log("Saved : " + human.String());
        }
        foreach (Human human in gameData.allBurrow.list)
        {
            Debug.Log("Saved : " + human.String());
        }
        foreach (Human human in gameData.allLate.list)
        {
            Debug.Log("Saved : " + human.String());
        }
        // The file is written only after every object has added its state.
        dataHandler.Save(gameData);
    }

    private void OnApplicationQuit()
    {
        SaveGame();
    }
}
