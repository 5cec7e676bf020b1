/*
 * Schedules daily events on the attached DayCycle and spawns customer agents from AIAgentStorage
 * into a container object at the spawn point. Customer spawning is a coroutine started by the
 * first painting placement or by StartCustomerSpawning; it shuffles candidate agent names into a
 * queue, refills it from names without a live instance, and spawns one at random intervals while
 * the container is under capacity. The evening events save the game, warn of bills, then total the
 * non-painting budget, settle expenses and show a bills notice.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

[RequireComponent(typeof(DayCycle))]
[RequireComponent(typeof(AIAgentStorage))]
[AddComponentMenu("")]
public class AgentSpawner : MonoBehaviour
{
    DayCycle dayCycle;
    AIAgentStorage storage;

    [SerializeField] private Transform agentSpawnLocation;
    public Vector3 agentSpawnPoint
    {
        get { return agentSpawnLocation.position; }
    }

    [TweakableField(TweakableField.Options.DEFAULT)] [SerializeField] private float minSpawnInterval = 15.0f;
    [SerializeField][TweakableField(TweakableField.Options.DEFAULT)] private float maxSpawnInterval = 35.0f;
    [TweakableField(TweakableField.Options.DEFAULT)] [SerializeField] private string baseCustomerCategory = "Pleb";
    [TweakableField(TweakableField.Options.DEFAULT)] [SerializeField] private string firstCustomerCategory = "Mats";
    [TweakableField(TweakableField.Options.DEFAULT)] [SerializeField] private string secondCustomerCategory = "Punk";
    [SerializeField] [TweakableField(TweakableField.Options.DEFAULT)] private string criticName = "Narcisse";
    [TweakableField(TweakableField.Options.DEFAULT)] [SerializeField] private int customerCapacity = 6;
    private Transform agentContainer;
    [Translateable]
    [SerializeField] private string taxAlertTitle = "Economy";
    [Translateable]
    [SerializeField] private string taxAlertText = "Bills inbound!";
    [SerializeField] private Sprite taxIcon;

    [SerializeField] private bool waitForFirstPainting = true;

    Coroutine customerSpawner;
    /// <summary>
    /// Queue of qualified agent names waiting to spawn, rebuilt by ResetList and by the spawner's
    /// setup.
    /// </summary>
    Queue<string> agentList;
    private void ResetList()
    {
        agentList = GetFreshCustomerList();
    }

    private Queue<string> GetFreshCustomerList()
    {
        // Candidates are names prefixed with Customer. and one of the three categories, ignoring
        // case.
        string[] customerPool = storage.ListMatchingAgents(x => x.StartsWith("Customer." + baseCustomerCategory, System.StringComparison.InvariantCultureIgnoreCase) || x.StartsWith("Customer." + firstCustomerCategory, System.StringComparison.InvariantCultureIgnoreCase) || x.StartsWith("Customer." + secondCustomerCategory, System.StringComparison.InvariantCultureIgnoreCase));
        AICustomerController[] customers = agentContainer.GetComponentsInChildren<AICustomerController>();

        foreach(AICustomerController c in customers)
            Debug.Log(c.qualifiedName);

        // The group join pairs each candidate with the live customers of that qualified name, so a
        // candidate with an empty group has no instance in the container.
        var cartesian = from p in customerPool
                        join q in customers on p equals q.qualifiedName into grp
                        select new
                        {
                            name = p,
                            grp = grp
                        };

        // Example: candidates A, B and C with A alive give B and C in random order, each name
        // sorted by one random key.
        var result = from c in cartesian
                     where c.grp == null || !c.grp.Any()
                     orderby UnityEngine.Random.Range(0.0f, 1.0f)
                     select c.name;

        return new Queue<string>(result);
    }

    [Translateable]
    public PlayerExpense[] playerExpenses = new PlayerExpense[0];

    void Start()
    {
        storage = GetComponent<AIAgentStorage>();
        dayCycle = GetComponent<DayCycle>();
        // Times are daily offsets: the warning and the day end share 19:00, billing runs at 21:00
        // and the day starts at 9:00.
        dayCycle.AddScheduledDailyEvent(AlertTaxManSpawning, new System.TimeSpan(19, 0, 0));
        dayCycle.AddScheduledDailyEvent(SpawnTaxMan, new System.TimeSpan(21, 0, 0));
        dayCycle.AddScheduledDailyEvent(DayBegin, new System.TimeSpan(9, 0, 0));
        dayCycle.AddScheduledDailyEvent(DayEnd, new System.TimeSpan(19, 00, 0));

        // Crée un container pour garder les objets bien rangés.
        agentContainer = new GameObject("Agent Container").transform;
        agentContainer.localPosition = Vector3.zero;
        agentContainer.localRotation = Quaternion.identity;
    }

    void Update()
    {

    }

    private void AlertTaxManSpawning(DayCycleEvent.Context context)
    {
        Player.Instance.SaveGame();

        NotificationInstance notification = UISystem.instance.speechManager.CreateTimedNotification(
            taxAlertTitle,
            taxAlertText,
            5.0f,
            InformationInstance.NotificationType.Warning,
            taxIcon
        );

        notification.StartCoroutine(notification.PlaySequence(null));
    }

    private void SpawnTaxMan(DayCycleEvent.Context context)
    {
        // Totals every amount in every budget category except paintings sales, read before
        // FlushBalance and AddDailyExpenses so the bill shows the figures as they stood before
        // settling.
        int capsAmount = Player.Instance.economy.PlayerBudget.budgetItems
                                       .Where(b => b.Key != Player.Instance.economy.PaintingsSalesCategoryName)
                                       .Sum(x => x.Value.Sum(j => j.amount));


        Player.Instance.economy.FlushBalance();

        Player.Instance.economy.AddDailyExpenses(playerExpenses);

        // The bill shows that total and the money as read after the two economy calls.
        BillsInstance bills = UISystem.instance.speechManager.CreateTimedBills(
            taxAlertTitle,
            capsAmount.ToString(),
            Player.Instance.economy.money.ToString(),
            8.0f,
            BillsInstance.NotificationType.Info,
            taxIcon
        );

        bills.StartCoroutine(bills.PlaySequence(null));
        Player.Instance.SaveGame();
    }

    /// <summary>
    /// Fait spawn un personnage spécial tel que configuré dans l'assetbundle du personnage.
    /// </summary>
    /// <typeparam name="TAgentType">Le type du composant à récupérer sur le personnage.</typeparam>
    /// <param name="agentName">Le nom qualifié du personnage en question</param>
    /// <returns>Un objet spécifique à ce qui est demandé.</returns>
    public TAgentType SpawnSpecial<TAgentType>(string agentName)
    {
        // Takes the first name with the case-sensitive Special. prefix; an empty match list makes
        // the index throw.
        GameObject instance = storage.InstantiateAgent(storage.ListMatchingAgents(x => x.StartsWith("Special." + agentName))[0]);
        instance.transform.position = agentSpawnLocation.position;
        return instance.GetComponent<TAgentType>();
    }

    public void StopCustomerSpawning()
    {
        if(customerSpawner != null)
            StopCoroutine(customerSpawner);
    }

    /// <summary>
    /// customerSpawner holds only the newest coroutine, so StopCustomerSpawning stops only that
    /// one.
    /// </summary>
    public void StartCustomerSpawning()
    {
        customerSpawner = StartCoroutine(CustomerSpawner());
    }

    private void DayBegin(DayCycleEvent.Context context)
    {
        Debug.Log("DAY begins!");
    }

    private void DayEnd(DayCycleEvent.Context context)
    {
        // Every active AICustomerController in the scene gets OnDayOver, not only those in the
        // container.
        foreach (var customer in FindObjectsOfType<AICustomerController>()) customer.SendMessage("OnDayOver");
        Debug.Log("DAY ends!");
    }

    private IEnumerator CustomerSpawner()
    {
        // Waits one frame before reading storage.
        yield return null;

        // Starts with base-category customers shuffled, then appends fresh candidates not already
        // queued; Except also drops duplicates.
        agentList = new Queue<string>(storage.ListMatchingAgents(x => x.StartsWith("Customer." + baseCustomerCategory, System.StringComparison.InvariantCultureIgnoreCase)).OrderBy(x => UnityEngine.Random.Range(0.0f, 1.0f)));
        agentList = new Queue<string>(agentList.Concat(GetFreshCustomerList().Except(agentList)));

        while(true)
        {
            // Below four names the queue is replaced by a fresh list, discarding the names that
            // were left.
            if(agentList.Count < 4) {
                ResetList();
            }

            // childCount counts every child of the container, so a capacity of 6 allows six agents
            // at once; a full container skips this tick but still waits.
            if(agentList.Count > 0 && agentContainer.childCount < customerCapacity)
            {
                string agentString = agentList.Dequeue();
                GameObject agent = storage.InstantiateAgent(agentString);
                agent.transform.parent = agentContainer.transform;
                agent.transform.position = agentSpawnLocation.position;
                agent.transform.rotation = agentSpawnLocation.rotation;
            }

            // Float Random.Range includes both ends, so with the defaults each wait falls between
            // 15 and 35 seconds.
            yield return new WaitForSeconds(Random.Range(minSpawnInterval, maxSpawnInterval));
        }
    }

    public void OnFirstPaintingPlaced()
    {
        // Spawning starts here only once; with waitForFirstPainting off it must be started through
        // StartCustomerSpawning.
        if(waitForFirstPainting)
        {
            waitForFirstPainting = false;
            customerSpawner = StartCoroutine(CustomerSpawner());
        }
    }

    /// <summary>
    /// Editor reset callback that creates a child spawn point at this object's origin when none is
    /// assigned.
    /// </summary>
    private void Reset()
    {
        if(agentSpawnLocation == null)
        {
            agentSpawnLocation = new GameObject("Agent Spawn Location").transform;
            agentSpawnLocation.transform.parent = transform;
            agentSpawnLocation.transform.localPosition = Vector3.zero;
            agentSpawnLocation.transform.localRotation = Quaternion.identity;
        }
    }
}
