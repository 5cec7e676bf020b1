/*
 * Holds the player's saved progress as a singleton. On Awake it reads the save file into a
 * SaveData object, or writes fresh defaults when the file is missing or unreadable.
 * InitializeFromSave later rebuilds the scene from that object. SaveGame queues a coroutine that
 * waits until no LockSaving lock is held, copies paintings, money, fame, tools, the easel canvas
 * and hints into the same object, and writes it with BinaryFormatter. Fame lives in the PlayerData
 * component and money in PlayerEconomy, both on this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;

[ResourceSingleton]
[RequireComponent(typeof(PlayerEconomy), typeof(PlayerData))]
[AddComponentMenu("Scripts/Singleton/Player")]
public class Player : MonoSingleton<Player>
{
    /// <summary>
    /// The economy property returns this field as is, and only Reset assigns it, so the serialized
    /// reference must already be set when play starts.
    /// </summary>
    [HideInInspector] [SerializeField] private PlayerEconomy _economy;

    public static string SaveFilePath { get { return Application.persistentDataPath + "/save/savedata.sav"; } }
    public PlayerEconomy economy { get { return _economy; } }
    
    /// <summary>
    /// Raised after every AddFame call, including calls that leave fame unchanged.
    /// </summary>
    public readonly UnityEngine.Events.UnityEvent OnFameUpdate = new UnityEngine.Events.UnityEvent();

    /// <summary>
    /// Scene name from the loaded or last saved data, not the active scene.
    /// </summary>
    public string scene => playerSaveData.sceneName;
    public SteamIntegration steam { get; private set; }

    public bool ShouldInitializeFromSave { get; set; }

    private PlayerData playerData;
    private SaveData playerSaveData;

    /// <summary>
    /// Nesting counter for LockSaving and UnlockSaving. A pending save waits until it is exactly
    /// zero, so calls must be paired; a negative level also holds saves back.
    /// </summary>
    [ShowInInspector]
    public int lockLevel { get; private set; }

    /// <summary>
    /// True from the moment DelayedSave starts, including while it waits on the lock, until the
    /// file is written.
    /// </summary>
    public bool IsSaving { get; private set; }

    /// <summary>
    /// Non-null while a DelayedSave is pending; SaveGame uses it to run at most one at a time.
    /// </summary>
    private Coroutine lockRoutine;

    private List<SerializedHistoricalPainting> historicalPaintings = new List<SerializedHistoricalPainting>();

    private void Awake()
    {
        steam = gameObject.AddComponent<SteamIntegration>();
        LoadFromDisk();
    }

    private void Start()
    {
        // playerData is only found here, so the fame methods, Clear, DelayedSave and
        // InitializeFromSave need Start to have run first.
        playerData = GetComponent<PlayerData>();
    }
    
    private void Reset()
    {
        _economy = GetComponent<PlayerEconomy>();
        if (_economy == null)
            _economy = gameObject.AddComponent<PlayerEconomy>();
    }

    private void Update()
    {

    }

    public void Clear()
    {
        // FlushFresh moves the pending budget into LastWeekBudget; any money it credits is then
        // overwritten by the reset to the starting amount.
        economy.FlushFresh();
        economy.money = economy.StartMoney;
        historicalPaintings.Clear();
        foreach (KeyValuePair<AICustomerPersona.Faction, ObservableValue<float>> kv in playerData.fame)
            kv.Value.Value = 0;
    }

    public float GetFame(AICustomerPersona.Faction faction)
    {
        // Throws KeyNotFoundException for a faction that PlayerData did not register; it registers
        // enum values 0 to 8.
        return playerData.fame[faction].Value;
    }

    public void AddFame(AICustomerPersona.Faction faction, float amount)
    {
        var currentScene = SceneManager.GetActiveScene().name;
        // In scenes whose name starts with Act2, the four factions below stop changing once they
        // reach 0.7. For example, 0.75 plus 0.1 stays at 0.75, while 0.65 plus 0.1 passes the
        // check and becomes 0.75. Negative amounts are blocked too.
        if (currentScene.StartsWith("Act2"))
        {
            switch (faction)
            {
                case AICustomerPersona.Faction.Minimalist:
                case AICustomerPersona.Faction.Expressionist:
                case AICustomerPersona.Faction.Designer:
                case AICustomerPersona.Faction.Aristocrat:
                    if (playerData.fame[faction].Value >= 0.7f)
                    {
                        OnFameUpdate.Invoke();
                        return;
                    }
                    break;
                default:
                    break;
            }
        }

        // Everywhere else the result is clamped to 0 to 1: 0.95 plus 0.2 gives 1, and 0.1 minus
        // 0.3 gives 0.
        playerData.fame[faction].Value = Mathf.Clamp01(playerData.fame[faction].Value + amount);
        OnFameUpdate.Invoke();
    }

    public void SaveGame()
    {
        // Calls made while a save is pending are dropped. The pending save reads the game state
        // only when it runs, so changes made in between are still captured.
        if (lockRoutine == null)
            lockRoutine = StartCoroutine(DelayedSave());
    }

    public void LockSaving() => lockLevel++;

    public void UnlockSaving() => lockLevel--;

    public void AddHistoricalPainting(Painting painting)
    {
        // Scenes not listed below keep Act.Unknown.
        SerializedHistoricalPainting.Act act = SerializedHistoricalPainting.Act.Unknown;
        switch (SceneManager.GetActiveScene().name)
        {
            case "Act1.1":
                act = SerializedHistoricalPainting.Act.Act1;
                break;
            case "Act2.1":
            case "Act2.2":
                act = SerializedHistoricalPainting.Act.Act2;
                break;
            case "Act3.1":
            case "Act3.2":
            case "Act3.3":
            case "Act3.4":
                act = SerializedHistoricalPainting.Act.Act3;
                break;
        }
        // The texture is encoded to PNG now, so later edits to the painting are not kept; price
        // and wasSold stay at their defaults.
        historicalPaintings.Add(new SerializedHistoricalPainting()
        {
            bytes = painting.source.EncodeToPNG(),
            width = painting.source.width,
            height = painting.source.height,
            actMadeIn = act,
            score = painting.score
        });
    }

    public SerializedHistoricalPainting[] GetHistoricalPaintings()
    {
        // Returns a new array, so callers cannot add to or remove from the stored list.
        return historicalPaintings.ToArray();
    }

    private void SaveToDisk()
    {
        Directory.CreateDirectory(Application.persistentDataPath + "/save");
        var writer = new BinaryFormatter();
        // FileMode.Create overwrites any existing save.
        using (var fileStream = new FileStream(SaveFilePath, FileMode.Create))
        {
            writer.Serialize(fileStream, playerSaveData);
        }
    }
    private IEnumerator DelayedSave()
    {
        
        IsSaving = true;
        // Everything below reads the game state at the moment the lock reaches zero, not when
        // SaveGame was called.
        yield return new WaitUntil(() => lockLevel == 0);
        
        var paintingsIndexer = FindObjectOfType<PaintingSlotIndexer>();

        // Without an indexer in the scene, scenePaintings keeps whatever the last load or save put
        // there.
        if (paintingsIndexer != null)
        {
            // The count sizes the array exactly. j then fills it densely while i records the
            // source slot, so paintings in slots 1 and 4 become entries 0 and 1 with index 1 and
            // 4.
            int saveablePaintings = paintingsIndexer.containers.Count(c => c.container.hasPainting);
            playerSaveData.scenePaintings = new SerializedPainting[saveablePaintings];

            int j = 0;
            for (int i = 0; i < paintingsIndexer.containers.Length; i++)
            {
                var container = paintingsIndexer.containers[i];
                if (container.container.hasPainting)
                {
                    Painting p = container.container.GetPainting();
                    Debug.Log("Adding painting");
                    playerSaveData.scenePaintings[j] = new SerializedPainting()
                    {
                        bytes = p.source.EncodeToPNG(),
                        height = p.source.height,
                        width = p.source.width,
                        index = i,
                        score = p.score
                    };
                    j++;
                }
            }
        }

        playerSaveData.sceneName = SceneManager.GetActiveScene().name;

        playerSaveData.money = economy.money;
        // Sorted by faction key so that array position equals the enum's integer value, which
        // InitializeFromSave relies on when it casts the index back.
        playerSaveData.fame = playerData.fame.OrderBy(o => o.Key).Select(s => s.Value.Value).ToArray();
        playerSaveData.CanContinue = true;
        playerSaveData.sprayToolUnlocked = UISystem.instance.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, false).painter.IsSprayBrushEnabled;
        playerSaveData.lazyToolUnlocked = UISystem.instance.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, false).painter.IsLazyBrushEnabled;


        var easel = FindObjectOfType<InteractableEasel>();
        // Without an easel holding a painting, an empty placeholder with hasPainting false is
        // saved, and loading skips it.
        if (easel != null && easel.painting != null)
        {
            var panel = UISystem.instance.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, false);
            var painter = panel.GetComponentInChildren<CanvasPainter>(true);
            var painting = painter.GetCanvasCopy();
            
            playerSaveData.easelPainting = new SerializedEaselPainting() {
                bytes = painting.EncodeToPNG(),
                width = painting.width,
                height = painting.height,
                strokeRecord = painter.ReadStrokeRecord().Serialize(),
                hasPainting = true
            };
        }
        else
            playerSaveData.easelPainting = new SerializedEaselPainting() { bytes = new byte[] { }, width = 0, height = 0, hasPainting = false };

        playerSaveData.historicalPaintings = historicalPaintings.ToArray();
        playerSaveData.Hints = MonoSingleton<ProgressionTutorials>.Instance.HintData;


        SaveToDisk();

        // Clearing the handle lets the next SaveGame start a new save.
        lockRoutine = null;
        IsSaving = false;
    }

    public void InitializeFromSave()
    {
        ShouldInitializeFromSave = false;
        var indexer = FindObjectOfType<PaintingSlotIndexer>();
        var easel = FindObjectOfType<InteractableEasel>();
        // Wall paintings are rebuilt only when both the indexer and an easel exist, because each
        // one is created from the easel's canvas mesh.
        if (indexer != null && easel != null)
        {
            for (int i = 0; i < playerSaveData.scenePaintings.Length; i++)
            {
                Debug.Log(playerSaveData.scenePaintings[i]);
                Debug.Log(playerSaveData.scenePaintings[i].bytes);
                Debug.Log(playerSaveData.scenePaintings[i].width);
                Debug.Log(playerSaveData.scenePaintings[i].height);
                Debug.Log(playerSaveData.scenePaintings[i].score);
                var p = Painting.Create(easel.CanvasMesh, playerSaveData.scenePaintings[i].GetTexture(), playerSaveData.scenePaintings[i].score);
                Debug.Log(indexer.containers[playerSaveData.scenePaintings[i].index]);
                Debug.Log(p);
                // Each painting goes back into the slot it was saved from.
                indexer.containers[playerSaveData.scenePaintings[i].index].container.PutPainting(p);
            }
        }

        for (int i = 0; i < playerSaveData.fame.Length; i++)
        {
            playerData.fame[(AICustomerPersona.Faction)i].Value = playerSaveData.fame[i];
        }
        

        playerData.money.Value = playerSaveData.money;
        if(playerSaveData.sprayToolUnlocked)
            UISystem.instance.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, false).GetComponentInChildren<CanvasPainter>(true).EnableSprayTool(highlight: false);
        if (playerSaveData.lazyToolUnlocked)
            UISystem.instance.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, false).GetComponentInChildren<CanvasPainter>(true).EnableLazyBrushTool(highlight: false);
        // StartNewPainting gives the easel a fresh painting; its renderer then receives the saved
        // texture and a recorder rebuilt from the saved strokes.
        if (playerSaveData.easelPainting.hasPainting)
        {
            var currentEasel = FindObjectOfType<InteractableEasel>();
            currentEasel.StartNewPainting();
            var panel = UISystem.instance.GetPanel<CanvasPainterUI>(UISystem.Panel.EASEL, false);
            var painter = panel.GetComponentInChildren<CanvasPainter>(true);
            Debug.Log("Going for: " + currentEasel.painting.GetComponent<MeshRenderer>());
            painter.NewPainting(currentEasel.painting.GetComponent<MeshRenderer>(), playerSaveData.easelPainting.GetTexture(), new StrokeRecorder(playerSaveData.easelPainting.strokeRecord));
        }

        this.historicalPaintings = playerSaveData.historicalPaintings.ToList();
        MonoSingleton<ProgressionTutorials>.Instance.SetHints(playerSaveData.Hints);
    }

    public void ClearSave()
    {
        // Default record: the game cannot be continued, and the saved scene is Act1.1.
        playerSaveData = new SaveData()
        {
            CanContinue = false,
            historicalPaintings = new SerializedHistoricalPainting[] { },
            fame = new float[8],
            money = economy.StartMoney,
            sceneName = "Act1.1",
            scenePaintings = new SerializedPainting[] { },
            easelPainting = new SerializedEaselPainting() { hasPainting = false }
        };
        // Written at once, so the file on disk is overwritten with these defaults.
        SaveToDisk();
    }

    private void LoadFromDisk()
    {
        if (!SaveFileExists())
        {
            ClearSave();
            return;
        }
        try
        {
            var reader = new BinaryFormatter();
            using (var fileStream = new FileStream(SaveFilePath, FileMode.Open))
            {
                // If the file holds another type, the as cast gives null instead of throwing.
                playerSaveData = reader.Deserialize(fileStream) as SaveData;
            }
        }
        catch (Exception e)
        {
            // A file that cannot be opened or deserialized is logged, then replaced on disk by the
            // defaults.
            Debug.LogWarning(e);
            ClearSave();
        }
    }

    public bool SaveFileExists()
    {
        return File.Exists(SaveFilePath);
    }

    public bool CanContinueGame()
    {
        // False after ClearSave, and true once a DelayedSave has completed.
        return playerSaveData.CanContinue;
    }
}
