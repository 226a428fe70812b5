/*
 * Turns GameData into a file with JsonUtility and reads it back. DataPersistenceManager builds one
 * handler with the persistent data path and calls Load and Save on it.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes the save as JSON at dataDirPath/dataFileName.
/// </summary>
public class FileDataHandler
{
    private string dataDirPath = "";
    private string dataFileName = "";

    public FileDataHandler(string dataDirPath, string dataFileName)
    {
        this.dataDirPath = dataDirPath;
        this.dataFileName = dataFileName;
    }
    public GameData Load()
    {
        string fullPath = Path.Combine(dataDirPath, dataFileName);
        GameData loadedData = null;
        // Load returns null when the file does not exist or when reading or parsing throws. The
        // error is only logged, and the caller then starts a new game.
        if (File.Exists(fullPath))
        {
            try
            {
                string dataToLoad = "";
                using (FileStream stream = new FileStream(fullPath, FileMode.Open))
                {
                    using(StreamReader reader = new StreamReader(stream))
                    {
                        dataToLoad = reader.ReadToEnd();
                    }
                }

            loadedData = JsonUtility.FromJson<GameData>(dataToLoad);
            }
            catch (Exception e)
            {
                Debug.LogError("Error occured when trying to load data to file " + fullPath + "\n" + e);
            }
        }

        return loadedData;
    }

    public void Save(GameData data)
    {
        string fullPath = Path.Combine(dataDirPath, dataFileName);
        try
        {
            // Creates the folder if needed so the first save can succeed.
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            // The true argument writes indented JSON.
            string dataToStore = JsonUtility.ToJson(data, true);

            // FileMode.Create replaces any earlier save instead of appending to it.
            using(FileStream stream = new FileStream(fullPath, FileMode.Create))
            {
                using(StreamWriter writer = new StreamWriter(stream))
                {
                    writer.Write(dataToStore);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Error occured when trying to save data to file " +  fullPath + "\n" + e);
        }
    }
}
