/*
 * Holds everything the save file contains; Player writes and reads the whole object with
 * BinaryFormatter. SaveDataManager only creates an empty SaveData.
 */
using System;

[System.Serializable]
public class SaveData 
{
    public bool CanContinue { get; set; }
    public int money { get; set; }
    /// <summary>
    /// One value per faction, ordered by the faction enum's integer value.
    /// </summary>
    public float[] fame { get; set;}
    public string sceneName { get; set; }
    public SerializedEaselPainting easelPainting { get; set; }
    public SerializedPainting[] scenePaintings { get; set; }
    public SerializedHistoricalPainting[] historicalPaintings { get; set; }
    public bool sprayToolUnlocked { get; set; }
    public bool lazyToolUnlocked { get; set; }
    public SingleFireNotification[] Hints { get; set; }
}

public class SaveDataManager : MonoSingleton< SaveDataManager > {

    public SaveData saveData { get; private set; }

    public SaveDataManager() 
    { 
        saveData = new SaveData();
    }
    

    public void Populate(Player player, PlayerEconomy playerEconomy, Painting[] paintings, string sceneName)
    {
        
    }
}
