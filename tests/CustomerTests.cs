/*
 * Drives customers through the first act by hanging scored paintings in slots, placing named
 * agents at the spawn point, and stepping the engine until bids, sales, departures or fame changes
 * appear. EconomyActTest gives these tests and the economy tests two helpers. One reads an
 * achievement from the store stats. The other, RunUntil, steps at 60 frames a second until a
 * condition holds or the time runs out, then asserts the condition. Private methods of game
 * components are reached by reflection through Call. Most tests start a new game first, so the act
 * scene is loaded before any slot, spawner or exit is looked up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using F = AICustomerPersona.Faction;

// Customer and economy tests: achievements read from the store, and runs until a condition holds.
public abstract class EconomyActTest : GameTest
{
    /// <summary>
    /// True only when the read succeeds and the achievement is set, so a failed read counts as not
    /// achieved.
    /// </summary>
    protected static bool Achieved(string name) => SteamUserStats.GetAchievement(name, out bool got) && got;

    protected static void RunUntil(Func<bool> done, float seconds, Action eachFrame = null)
    {
        // The condition is checked before each frame, so one that already holds costs no frame. At
        // most seconds * 60 frames are stepped, so 40 s gives 2400, and eachFrame runs after every
        // step.
        for (int i = 0; i < seconds * 60 && !done(); i++) { EngineHost.Step(1 / 60f); eachFrame?.Invoke(); }
        // Asserting again makes a timeout fail the test instead of returning quietly.
        Assert.True(done());
    }
}

public class CustomerTests : EconomyActTest
{
    /// <summary>
    /// Builds a valid score whose stroke and originality fields are fixed middle values. Only the
    /// name, price, velocity and colour complexity vary, and colorDominance has eight zero entries.
    /// </summary>
    static PaintingScore Score(string name, float basePrice, float velocity = 0.25f, float complexity = 0.5f) => new PaintingScore
    {
        name = name, valid = true, basePrice = basePrice, brushVelocity = velocity, colorComplexity = complexity,
        brushStrokes = 0.3f, brushLength = 0.3f, brushTime = 0.3f, originality = 0.5f, colorDominance = new float[8],
    };

    /// <summary>
    /// Slot i is the container at index i of the scene's slot indexer.
    /// </summary>
    static PaintingContainer Slot(int i) => Find<PaintingSlotIndexer>().containers[i].container;

    static Painting Hang(int slot, PaintingScore score)
    {
        // A null score hangs a painting made from a mesh alone, with no texture or score; it
        // stands for a painting a customer must skip.
        var painting = score == null ? Painting.Create(new Mesh()) : Painting.Create(new Mesh(), new Texture2D(8, 8), score);
        Slot(slot).PutPainting(painting);
        return painting;
    }

    /// <summary>
    /// Invokes a parameterless private instance method by name and returns its result; if the
    /// method is renamed, GetMethod returns null and the Invoke throws.
    /// </summary>
    static object Call(object target, string method) =>
        target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, null);

    static GameObject Customer(string name)
    {
        // Instantiates the stored agent by its qualified name, then parents and places it as a
        // spawned customer would be.
        var go = Find<AIAgentStorage>().InstantiateAgent(name);
        go.transform.parent = GameObject.Find("Agent Container").transform;
        go.transform.position = Find<AgentSpawner>().agentSpawnPoint;
        return go;
    }

    /// <summary>
    /// -1 marks a stat that could not be read, so it never equals an expected count.
    /// </summary>
    static int Stat(string name) => SteamUserStats.GetStat(name, out int value) ? value : -1;

    [Fact]
    public void AHipsterJudgesBothPaintingsDeniedBidCountsAnAcceptedOneSellsAndTheBrokeCustomerLeaves()
    {
        NewGame();
        Hang(0, Score("Sunset", 10000));
        Hang(1, Score("Dawn", 10000));
        AICustomerController customer = null;
        // Waits for the first spawned customer, then stops spawning so that only this customer
        // judges the two paintings.
        RunUntil(() => (customer = Find<AICustomerController>()) != null, 2);
        Find<AgentSpawner>().StopCustomerSpawning();
        // Allows up to 40 s for the customer to reach a painting and make an offer.
        RunUntil(() => Find<BidInstance>() != null, 40);
        var first = Find<BidInstance>();
        Assert.StartsWith("Customer.Hipster.", customer.qualifiedName);
        // Denying adds one bid reject to the store stats and unlocks the rejection achievement.
        Do("click DenyButton");
        RunUntil(() => Stat(SteamIntegration.StatBidRejects) == 1, 1);
        Assert.True(Achieved(SteamIntegration.BManRejected));

        // A new bid instance must appear, distinct from the denied one.
        RunUntil(() => Find<BidInstance>() != null && Find<BidInstance>() != first, 40);
        // Trims the label's letters, colon, spaces and euro sign from both ends of the bid text so
        // only the digits remain to parse.
        var price = int.Parse(Find<BidInstance>().GetComponentsInChildren<Text>().First(t => t.name == "Bid").text.Trim('O', 'f', 'e', 'r', ':', ' ', '€'));
        // The save file is deleted so that its existence afterwards shows the sale saved the game.
        File.Delete(Player.SaveFilePath);
        Do("click AcceptButton");
        // A sale empties one of the two slots, and which slot is empty tells which painting sold.
        RunUntil(() => !Slot(0).hasPainting || !Slot(1).hasPainting, 10);
        EngineHost.Run(0.5f);
        var sold = Slot(0).hasPainting ? "Dawn" : "Sunset";

        // The sales category must hold exactly one item, named after the sold painting, with the
        // bid as its amount.
        var sale = Assert.Single(Player.Instance.economy.PlayerBudget.budgetItems[Player.Instance.economy.PaintingsSalesCategoryName]);
        Assert.Equal((sold, price), (sale.name, sale.amount));
        Assert.True(price > 9000);
        Assert.True(Achieved(SteamIntegration.Earn9000OnPainting));
        // The sale raises the hipster faction's fame by 0.05 and the None faction's by 0.01.
        Assert.Equal(0.05f, Player.Instance.GetFame(F.Hipster), 4);
        Assert.Equal(0.01f, Player.Instance.GetFame(F.None), 4);
        Assert.Equal(sold, Assert.Single(Player.Instance.GetHistoricalPaintings()).score.name);
        Assert.Contains($"text Content: {sold} has sold for:\\n{price}€", Screen());
        Assert.True(File.Exists(Player.SaveFilePath));
        Assert.Equal(1, Stat(SteamIntegration.StatSold));
        // The bid spent the budget: the customer walks out and is removed.
        RunUntil(() => customer == null, 30);
        // Once the customer is gone, the exit is free again.
        Assert.False(Find<Exit>().locked);
    }

    [Fact]
    public void TheExitLetsOneWalkerInAtATimeAndTheDayEndSendsEveryoneHome()
    {
        NewGame();
        var spawn = Find<AgentSpawner>().agentSpawnPoint;
        var walkers = new[] { Customer("Customer.Mats.Henri"), Customer("Customer.Punk.Rosa") };
        // After one second one walker is entering and holds the exit locked, while the other waits
        // near the spawn point.
        EngineHost.Run(1);
        Assert.True(Find<Exit>().locked);
        // The one walking in moves by hand along the path, its navigation agent off.
        var entering = Assert.Single(walkers, w => Vector3.Distance(w.transform.position, spawn) > 0.5f);
        Assert.False(entering.GetComponent<NavMeshAgent>().enabled);
        // The exit unlocks once the entering walker is through, and then both walkers must be past
        // x = -5.
        RunUntil(() => !Find<Exit>().locked && walkers.All(w => w.transform.position.x > -5), 20);

        foreach (var w in walkers) w.GetComponent<AICustomerPersona>().excitement = 10;
        // Finds the day cycle's event whose delegate is the DayEnd method and calls it directly,
        // so the test does not wait for the clock.
        DayCycle.instance.dailyEvents.First(e => e.action.Method.Name == "DayEnd").action(default);
        // Every walker must be destroyed within 25 s; a destroyed engine object compares equal to
        // null.
        RunUntil(() => walkers.All(w => w == null), 25);
        Assert.False(Find<Exit>().locked);
    }

    // A state covered by another (as an act change covers every agent's) stops its routine with it.
    [Fact]
    public void ACoveredCoroutineStateStopsItsRoutine()
    {
        NewGame();
        var agent = Customer("Customer.Mats.Henri").GetComponent<AgentActionSystem>();
        RunUntil(() => !Find<Exit>().locked, 20);
        int frames = 0;
        // A local routine that counts frames forever, so the count stops growing only if the
        // state's routine is stopped.
        IEnumerator Count(AgentActionSystem.State.Context context) { for (;;) { frames++; yield return null; } }
        agent.PushObjective(new AgentCoroutineState(Count));
        EngineHost.Run(0.5f);
        Assert.True(frames > 0);
        // Pushing another objective covers the coroutine state.
        agent.PushObjective(new AgentCustomState());
        EngineHost.Run(0.1f);
        // The count is taken after a 0.1 s run, so the switch to the covering state has happened
        // before counting starts.
        int covered = frames;
        EngineHost.Run(0.5f);
        Assert.Equal(covered, frames);
    }

    [Fact]
    public void APersonaScriptComplainsOnAFailingCriterionAndBidsFromTheBasePriceAndFame()
    {
        // No new game here: a bare persona on a fresh object judges paintings through its named
        // script.
        var persona = new GameObject("Mats").AddComponent<AICustomerPersona>();
        persona.faction = F.Mats;
        persona.paintEvalScriptName = "Mats.lua";
        // A short run lets the component start before it is asked to evaluate.
        EngineHost.Run(0.1f);
        // A colour complexity of 0.9 fails a criterion, so the verdict is no purchase, a bid of
        // zero, and one of that criterion's complaints.
        var canvas = Painting.Create(new Mesh(), new Texture2D(8, 8), Score("Busy", 100, complexity: 0.9f));
        var verdict = persona.EvaluatePainting(canvas);
        Assert.False(verdict.buying);
        Assert.Equal(0, verdict.bid);
        Assert.Contains(verdict.dialogue, new[] { "Far too busy.", "So many colours, my eyes hurt." });

        // Both criteria pass: 100 * (1 + mean gap (0.55 + 0.1) / 2 / (2 * 0.1)), then the script's fame bonus.
        canvas = Painting.Create(new Mesh(), new Texture2D(8, 8), Score("Calm", 100));
        verdict = persona.EvaluatePainting(canvas);
        Assert.True(verdict.buying);
        // Worked through: the gaps 0.55 and 0.1 average 0.325, which over 0.2 gives 1.625, so the
        // bid is 100 * 2.625 = 262.5 before the fame bonus, and the range allows for truncation.
        Assert.InRange(verdict.bid, 261, 262);
        Assert.Equal(0.05f, verdict.fameGain);
        Assert.Contains(verdict.dialogue, new[] { "Calm and quiet. I will buy it.", "This is restful. I make you an offer." });
        Player.Instance.AddFame(F.Mats, 0.5f);
        // At fame 0.5 the bid is 262.5 scaled by 1.25 and by the persona's fame price curve at
        // 0.5.
        var expected = 262.5 * 1.25 * persona.famePriceCurve.Evaluate(0.5f);
        Assert.InRange(persona.EvaluatePainting(canvas).bid, (int)expected - 1, (int)expected);

        // A criterion of two comparisons adds the mean of its gaps, (0.2 + 0.6) / 2.
        typeof(AICustomerPersona).GetMethod("AddCriteria", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(persona, new object[] { "score.brushLength < 0.1 or score.brushTime > 0.9", new[] { "Too plain." } });
        // There are now three gaps: 0.55, 0.1 and the new criterion's mean of 0.4. Their mean,
        // 0.35, over 3 * 0.1 gives 1.1667, so the base is 100 * 2.1667, about 216.7, before the
        // same fame scaling.
        expected = 100 * (1 + (0.55 + 0.1 + 0.4) / 3 / (3 * 0.1)) * 1.25 * persona.famePriceCurve.Evaluate(0.5f);
        Assert.InRange(persona.EvaluatePainting(canvas).bid, (int)expected - 1, (int)expected);
    }

    [Fact]
    public void ACustomerJudgesOnlyValidPaintingsItHasNotSeen()
    {
        NewGame();
        Find<AgentSpawner>().StopCustomerSpawning();
        var customer = Customer("Customer.Hipster.Gaston").GetComponent<AICustomerController>();
        // Slot 1 gets a painting without a score, which the customer must pass over.
        Hang(1, null);
        Hang(0, Score("Sunset", 10));
        Find<AgentSpawner>().StopCustomerSpawning();
        EngineHost.Step(1 / 60f);
        // The first call returns the parent of slot 0's painting, the only valid one.
        Assert.Equal(Slot(0).GetPainting().transform.parent, Call(customer, "GetPainting"));
        // Asked again, it returns null, because a painting already seen is not offered twice.
        Assert.Null(Call(customer, "GetPainting"));
        Hang(2, Score("Dawn", 10));
        // A newly hung valid painting is returned once more.
        Assert.Equal(Slot(2).GetPainting().transform.parent, Call(customer, "GetPainting"));
    }

    [Fact]
    public void TheSpawnersQueueLeavesOutCustomersAlreadyPresent()
    {
        NewGame();
        Customer("Customer.Hipster.Benjamin");
        EngineHost.Step(1 / 60f);
        // The fresh queue lists every stored customer except the one already in the scene, and
        // sorting makes the check independent of queue order.
        var queue = (Queue<string>)Call(Find<AgentSpawner>(), "GetFreshCustomerList");
        Assert.Equal(new[] { "Customer.Hipster.Gaston", "Customer.Mats.Henri", "Customer.Mats.Mathilde", "Customer.Punk.Rosa", "Customer.Punk.Viktor" },
            queue.OrderBy(n => n));
    }

    [Fact]
    public void TheFeedStacksEntriesKeepsAHeldOneAndCancelsAllOnAnActChange()
    {
        var feed = UISystem.instance.speechManager;
        // Creates a cancelable timed info notification and starts its display sequence, so it
        // enters the feed.
        NotificationInstance Show(float duration)
        {
            var n = feed.CreateCancelableTimedNotification("Note", "text", duration, InformationInstance.NotificationType.Info, null);
            n.StartCoroutine(n.PlaySequence(null));
            return n;
        }
        var oldest = Show(30);
        var held = Show(30);
        var newest = Show(1.5f);
        EngineHost.Run(0.7f);
        // The newest entry sits at the top (0), and each older one is pushed down by the heights
        // of the newer entries plus 10 per gap.
        Assert.Equal(0, newest.feedDisplayTargetY);
        Assert.Equal(-(newest.height + 10), held.feedDisplayTargetY, 1);
        Assert.Equal(-(newest.height + held.height + 20), oldest.feedDisplayTargetY, 1);

        // The pointer entering the bubble holds this entry, so its target stays put after the
        // newest expires.
        held.popupBubble.GetComponent<EventTrigger>().OnPointerEnter(null);
        var heldAt = held.feedDisplayTargetY;
        RunUntil(() => newest == null, 2);
        EngineHost.Step(1 / 60f);
        Assert.Equal(heldAt, held.feedDisplayTargetY);
        // The oldest entry closes up under the held one, one held height plus 10 below it.
        Assert.Equal(heldAt - held.height - 10, oldest.feedDisplayTargetY, 1);

        // Starting the game changes the act, which cancels the remaining entries, including the
        // held one and the 30 s one.
        Do("click StartButton");
        RunUntil(() => held == null && oldest == null, 3);
    }
}
