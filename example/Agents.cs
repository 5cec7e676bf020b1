// The agent prefabs under Resources "AIAgents/": the customers "Customer.<Kind>.<Name>" of every kind
// an act's spawner asks for, and the critics "Special.<Name>" the progression trackers send for.
using UnityEngine;
using F = AICustomerPersona.Faction;
using A = SteamIntegration.Achivement;

public static class Agents
{
    // kind, its faction and the faction it belongs to, budget, fame gain factor, walking speed, names.
    static readonly (string kind, F faction, F parent, int budget, float fame, float speed, string[] names)[] Kinds =
    {
        ("Hipster", F.Hipster, F.None, 60, 1f, 1.6f, new[] { "Benjamin", "Gaston" }),
        ("Mats", F.Mats, F.Hipster, 120, 1f, 1.4f, new[] { "Mathilde", "Henri" }),
        ("Punk", F.Punk, F.Hipster, 90, 1f, 1.9f, new[] { "Rosa", "Viktor" }),
        ("Minimalist", F.Minimalist, F.Mats, 250, 1f, 1.3f, new[] { "Agnes", "Piet" }),
        ("Designer", F.Designer, F.Mats, 400, 1f, 1.5f, new[] { "Coco", "Otto" }),
        ("Expressionist", F.Expressionist, F.Punk, 250, 1f, 1.8f, new[] { "Lotte", "Franz" }),
        ("Aristocrat", F.Aristocrat, F.Punk, 600, 1f, 1.1f, new[] { "Charlotte", "Ferdinand" }),
    };

    public static void Register()
    {
        foreach (var k in Kinds)
        {
            var portrait = Build.BlankSprite();
            foreach (var person in k.names)
            {
                var name = "Customer." + k.kind + "." + person;
                EngineHost.RegisterPrefab("AIAgents/" + name, () => Customer(name, k.kind, k.faction, k.parent, k.budget, k.fame, k.speed, portrait));
            }
        }
        EngineHost.RegisterPrefab("AIAgents/Special.Narcisse", () => Critic("Special.Narcisse", A.CompleteAct1,
            "Act2.1", "Follow the Mats", "Act2.2", "Follow the Punks"));
        EngineHost.RegisterPrefab("AIAgents/Special.Gustave", () => Critic("Special.Gustave", A.CompleteAct2_1,
            "Act3.1", "Paint for the Minimalists", "Act3.2", "Paint for the Designers"));
        EngineHost.RegisterPrefab("AIAgents/Special.Celestine", () => Critic("Special.Celestine", A.CompleteAct2_2,
            "Act3.3", "Paint for the Expressionists", "Act3.4", "Paint for the Aristocrats"));
    }

    public static AudioClip[] Clips(string name, int count)
    {
        var clips = new AudioClip[count];
        for (int i = 0; i < count; i++) clips[i] = Build.Clip(name + (i + 1), 0.4f + 0.3f * i);
        return clips;
    }

    // What every walking agent has: its nav agent and capsule set up, and the animated model as a child.
    public static GameObject Body(GameObject go, float speed)
    {
        var agent = go.GetComponent<NavMeshAgent>() ?? Build.Add<NavMeshAgent>(go);
        agent.speed = speed;
        agent.angularSpeed = 240;
        agent.acceleration = 8;
        agent.radius = 0.3f;
        agent.stoppingDistance = 0;
        var capsule = go.GetComponent<CapsuleCollider>() ?? Build.Add<CapsuleCollider>(go);
        capsule.center = new Vector3(0, 0.9f, 0);
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
        var model = Build.Go("Model", go.transform, typeof(Animator));
        ActScenes.Model(model);
        return model;
    }

    static GameObject Customer(string name, string kind, F faction, F parent, int budget, float fame, float speed, Sprite portrait)
    {
        var go = Build.Go(name, null, typeof(NavMeshAgent), typeof(NavMeshObstacle), typeof(CapsuleCollider));
        var model = Body(go, speed);
        Build.Add<CustomerFootstepDelegator>(model);
        Build.Add<WalkAnimation>(model);
        go.GetComponent<NavMeshObstacle>().enabled = false;
        var voice = Build.Source(go, kind + "Voice", 1.5f);
        var footsteps = Build.Source(go, kind + "Step", 0.3f);
        var bell = Build.Source(go, "ShopBell", 1.2f);

        var persona = Build.Add<AICustomerPersona>(go);
        persona.faction = faction;
        persona.parentFaction = parent;
        persona.authorImage = portrait;
        persona.budget = budget;
        persona.fameGainFactor = fame;
        persona.paintEvalScriptName = kind + ".lua";

        Build.Add<AgentActionSystem>(go);
        var sound = Build.Add<CustomerSoundPlayer>(go);
        sound.customerVoiceSource = voice;
        sound.customerFootstepSource = footsteps;
        sound.woodFootsteps = Clips("Wood", 3);
        sound.stoneFootsteps = Clips("Stone", 3);
        sound.carpetFootsteps = Clips("Carpet", 3);
        sound.gravelFootsteps = Clips("Gravel", 3);
        sound.quietWoodFootsteps = Clips("QuietWood", 2);
        sound.quietStoneFootsteps = Clips("QuietStone", 2);
        sound.quietCarpetFootsteps = Clips("QuietCarpet", 2);
        sound.quietGravelFootsteps = Clips("QuietGravel", 2);
        sound.currentFootsteps = sound.stoneFootsteps;
        sound.currentQuietFootsteps = sound.quietStoneFootsteps;
        sound.customerPositiveReactions = Clips(kind + "Oh", 2);
        sound.customerNegativeReactions = Clips(kind + "Hmpf", 2);
        sound.customerBuy = Clips(kind + "Buy", 1);
        sound.customerMumble = Clips(kind + "Mumble", 3);

        Build.Add<IdleSpotSelector>(go);
        var controller = Build.Add<AICustomerController>(go);
        controller.bellSource = bell;
        var bubble = Build.Go("SpeechBubble", go.transform);
        bubble.transform.localPosition = new Vector3(0, 2.1f, 0);
        Build.Set(controller, "speechBubbleTransform", bubble.transform);
        return go;
    }

    // A critic: walks in, looks at the target painting, comments, leaves, and opens the review whose
    // buttons load the next act (the first or the second way on).
    static GameObject Critic(string name, A achievement, string next, string nextText, string second, string secondText)
    {
        var go = Build.Go(name, null, typeof(NavMeshAgent), typeof(CapsuleCollider));
        Body(go, 1.2f);
        var voice = Build.Source(go, "CriticVoice", 1.5f);
        Build.Add<AgentActionSystem>(go);
        var critic = Build.Add<ProgressionAgentController>(go);
        critic.criticVoiceSource = voice;
        Build.Set(critic, "dialogues", new[]
        {
            new ProgressionAgentDialogue { line = "...", duration = 2, delay = 1 },
            new ProgressionAgentDialogue { line = "Hmm. I see.", duration = 4, delay = 2, iSeeSound = Build.Clip("CriticISee", 1.2f) },
            new ProgressionAgentDialogue { delay = 2, noDialogue = true },
        });
        Build.Set(critic, "achievementToTrigger", achievement);
        Build.Set(critic, "luaFile", "Critic.lua");
        Build.Set(critic, "sprite", Build.BlankSprite());
        Build.Set(critic, "uiStyle", new WinUIConfiguration { title = "The critic's review" });
        Build.Set(critic, "twoOptions", true);
        Build.Set(critic, "nextLevel", next);
        Build.Set(critic, "uiNextLevelButtonText", nextText);
        Build.Set(critic, "secondaryNextLevel", second);
        Build.Set(critic, "uiSecondaryNextLevelButtonText", secondText);
        return go;
    }
}

// Stands in for the walk cycle's clip events on a customer's model: while the agent moves, a step event
// (PlayFootstepSound) every half second and a mumble event (PlayMumbleSound) every second step.
public class WalkAnimation : MonoBehaviour
{
    float left;
    int steps;

    void Update()
    {
        if (GetComponentInParent<NavMeshAgent>().velocity.sqrMagnitude < 0.01f) { left = 0; return; }
        if ((left -= Time.deltaTime) > 0) return;
        left = 0.5f;
        SendMessage("PlayFootstepSound");
        if (++steps % 2 == 0) SendMessage("PlayMumbleSound");
    }
}
