/// <summary>
/// A script whose state DataPersistenceManager loads from and saves into GameData.
/// </summary>
public interface IDataPersistence
{
    void LoadData(GameData data);
    void SaveData(ref GameData data);
}
