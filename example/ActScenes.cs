// The act scenes "Act1.1" … "Act3.4": one room builder, with what differs per act as parameters. The
// camera looks straight down, so a screen point (x, y) is the floor point (x - 640, y - 360) / 100:
// world x to the right, world z up the screen. The room (x -6.2..6.2, z -3.3..3.3) fills the screen.
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using F = AICustomerPersona.Faction;

public static class ActScenes
{
    class Act
    {
        public string name, date, baseKind, firstKind, secondKind, critic, music;
        public int slots, capacity;
        public float minSpawn, maxSpawn;
        public PlayerExpense[] expenses;
        public bool clearLastWeek, intro, lazyTool;
        public F[] toolFactions;
        // Acts 1 and 2: the critic comes when a faction's fame reaches its target (second: None for one way on).
        public F first, second;
        public float target;
        // Act 3: the faction whose fame wins the act, and its ending.
        public F winFaction;
        public SteamIntegration.Achivement winAchievement;
    }

    static PlayerExpense[] Expenses(int rent, int wine, int bread, int paint) => new[]
    {
        new PlayerExpense { name = "Rent", amount = rent },
        new PlayerExpense { name = "Wine", amount = wine },
        new PlayerExpense { name = "Baguettes", amount = bread },
        new PlayerExpense { name = "Paint", amount = paint },
    };

    static readonly Act[] Acts =
    {
        new Act { name = "Act1.1", date = "1889-03-04", slots = 4, capacity = 4, minSpawn = 12, maxSpawn = 25,
            baseKind = "Hipster", firstKind = "Mats", secondKind = "Punk", critic = "Narcisse", music = "Act1Theme",
            expenses = Expenses(30, 12, 5, 0), clearLastWeek = true, intro = true,
            toolFactions = new[] { F.Hipster, F.Mats, F.Punk }, first = F.Mats, second = F.Punk, target = 0.3f },
        new Act { name = "Act2.1", date = "1889-09-02", slots = 6, capacity = 5, minSpawn = 15, maxSpawn = 30,
            baseKind = "Mats", firstKind = "Minimalist", secondKind = "Designer", critic = "Gustave", music = "Act2Theme",
            expenses = Expenses(60, 20, 8, 15), lazyTool = true, toolFactions = new[] { F.Mats, F.Minimalist, F.Designer },
            first = F.Minimalist, second = F.Designer, target = 0.5f },
        new Act { name = "Act2.2", date = "1889-09-02", slots = 6, capacity = 5, minSpawn = 15, maxSpawn = 30,
            baseKind = "Punk", firstKind = "Expressionist", secondKind = "Aristocrat", critic = "Celestine", music = "Act2Theme",
            expenses = Expenses(60, 20, 8, 15), lazyTool = true, toolFactions = new[] { F.Punk, F.Expressionist, F.Aristocrat },
            first = F.Expressionist, second = F.Aristocrat, target = 0.5f },
        Act3("Act3.1", "Mats", "Minimalist", "Designer", F.Minimalist, SteamIntegration.Achivement.CompleteAct3_1),
        Act3("Act3.2", "Mats", "Minimalist", "Designer", F.Designer, SteamIntegration.Achivement.CompleteAct3_2),
        Act3("Act3.3", "Punk", "Expressionist", "Aristocrat", F.Expressionist, SteamIntegration.Achivement.CompleteAct3_3),
        Act3("Act3.4", "Punk", "Expressionist", "Aristocrat", F.Aristocrat, SteamIntegration.Achivement.CompleteAct3_4),
    };

    static Act Act3(string name, string baseKind, string firstKind, string secondKind, F faction, SteamIntegration.Achivement achievement) =>
        new Act { name = name, date = "1890-04-07", slots = 8, capacity = 6, minSpawn = 15, maxSpawn = 35,
            baseKind = baseKind, firstKind = firstKind, secondKind = secondKind, critic = "Narcisse", music = "Act3Theme",
            expenses = Expenses(120, 35, 12, 30),
            winFaction = faction, winAchievement = achievement };

    public static void Register()
    {
        foreach (var act in Acts)
            EngineHost.RegisterScene(act.name, () => BuildAct(act));
    }

    static void BuildAct(Act act)
    {
        // The game manager first: the day cycle must be started before anything asks DayCycle.instance.
        var gm = Build.Go("GameManager", null, typeof(DayCycle), typeof(AIAgentStorage), typeof(AgentSpawner), typeof(ActManager));
        Build.Set(gm.GetComponent<DayCycle>(), "sceneStartDate", act.date);
        Build.Set(gm.GetComponent<ActManager>(), "clearLastWeekBudget", act.clearLastWeek);
        var spawner = gm.GetComponent<AgentSpawner>();
        Build.Set(spawner, "agentSpawnLocation", At("Agent Spawn Location", gm.transform, new Vector3(-9.5f, 0, -2.5f), 90).transform);
        Build.Set(spawner, "minSpawnInterval", act.minSpawn);
        Build.Set(spawner, "maxSpawnInterval", act.maxSpawn);
        Build.Set(spawner, "baseCustomerCategory", act.baseKind);
        Build.Set(spawner, "firstCustomerCategory", act.firstKind);
        Build.Set(spawner, "secondCustomerCategory", act.secondKind);
        Build.Set(spawner, "criticName", act.critic);
        Build.Set(spawner, "customerCapacity", act.capacity);
        Build.Set(spawner, "taxIcon", Build.BlankSprite());
        spawner.playerExpenses = act.expenses;
        Entrance(gm.transform);

        if (act.winFaction == F.None)
        {
            var tracker = Build.Add<BasicProgressionTracker>(gm);
            Build.Set(tracker, "firstCriteria", new BasicProgressionTracker.FameCriteria { faction = act.first, fameTarget = act.target });
            Build.Set(tracker, "secondCriteria", new BasicProgressionTracker.FameCriteria { faction = act.second, fameTarget = act.target });
            Build.Set(tracker, "criticName", act.critic);
        }
        else
        {
            var tracker = Build.Add<WinProgressionTracker>(gm);
            Build.Set(tracker, "faction", act.winFaction);
            Build.Set(tracker, "achievementToTrigger", act.winAchievement);
            Build.Set(tracker, "winLevelName", "ActWin" + act.name.Substring(3));
            Build.Set(tracker, "fameTarget", 0.9f);
        }
        // One unlock each, once, at its fame threshold: the spray can in act 1, the steady brush in act 2.
        if (act.lazyTool)
            Tool(Build.Add<UnlockLazyTool>(gm), act.toolFactions);
        else if (act.toolFactions != null)
            Tool(Build.Add<UnlockSprayTool>(gm), act.toolFactions);
        if (act.intro)
        {
            var intro = Build.Add<ShowIntroductionNotification>(gm);
            Build.Set(intro, "introductionSprite", Build.BlankSprite());
            Build.Set(intro, "hoursUntilAppearance", 1);
        }
        Build.Add<SaveOnSceneLoad>(gm);
        // On its own object: the critic sends "Start" to it again, which must reach nothing else.
        Build.Set(Build.Add<MusicControl>(Build.Go("Music", gm.transform)), "music", Build.Clip(act.music, 120f));

        Floor();
        Camera();

        // The easel: the player stands south of it, facing north; the camera pans to look at the canvas.
        var easel = Build.Add<InteractableEasel>(Interactable("Easel", new Vector3(-2.5f, 0, -0.5f), 180, new Vector3(0, 1, 0), new Vector3(1, 2, 0.6f)));
        Stand(easel, new Vector3(-2.5f, 0, -1.4f), 0);
        Build.Set(easel, "canvasMesh", new Mesh { name = "Canvas" });
        easel.camLookPoint = At("CamLookPoint", easel.transform, new Vector3(-2.5f, 1.5f, -2.2f), 0).transform;
        easel.camPlacementPoint = At("CamPlacementPoint", easel.transform, new Vector3(-2.5f, 1.5f, -2.2f), 0).transform;

        // The register in the south-east; the bed in the north-east corner.
        Stand(Build.Add<InteractableRegister>(Interactable("Register", new Vector3(4.5f, 0, -2.2f), 0, new Vector3(0, 0.6f, 0), new Vector3(1.2f, 1.2f, 0.8f))),
            new Vector3(4.5f, 0, -1.3f), 180);
        var bedGo = Interactable("Bed", new Vector3(4.8f, 0, 2.2f), 0, new Vector3(0, 0.3f, 0), new Vector3(2, 0.6f, 1.2f));
        Stand(Build.Add<InteractableBed>(bedGo), new Vector3(4.8f, 0, 1.2f), 0);

        Slots(act.slots);
        // The customers' idle spots: a square on the room's floor (6.6 deep), not the open street.
        IdleSpotSelector.areaSize = 6;

        // The player, with its footsteps.
        var player = At("Player", null, new Vector3(0.5f, 0, -1), 0, typeof(NavMeshAgent), typeof(NavMeshObstacle), typeof(CapsuleCollider), typeof(AgentActionSystem), typeof(MainCharacterController));
        player.tag = "Player";
        Agents.Body(player, 3.5f);
        player.GetComponent<NavMeshObstacle>().enabled = false;
        var steps = Build.Go("Footsteps", player.transform);
        Build.Source(steps, "Footstep", 0.3f);
        var pps = Build.Add<PasspartoutSoundScript>(steps);
        pps.woodFootsteps = Agents.Clips("PlayerWood", 3);
        pps.stoneFootsteps = Agents.Clips("PlayerStone", 3);
        pps.carpetFootsteps = Agents.Clips("PlayerCarpet", 3);
        pps.gravelFootsteps = Agents.Clips("PlayerGravel", 3);
        pps.currentFootsteps = pps.woodFootsteps;

        FootstepTriggers();
        Ambience();

        // The small parts: the street door opening after a delay, the flickering lamp, the trailer camera rig.
        var door = At("Door", null, new Vector3(-6.2f, 0, -2.5f), 90, typeof(Animator));
        Build.Go("DoorBlock", door.transform, typeof(NavMeshObstacle));
        Build.Add<OpenDelay>(door).doorSound = Build.Source(door, "DoorCreak", 1.5f);
        Build.Add<DoorAnimation>(door);
        var lamp = At("Lamp", null, new Vector3(0, 3, 0), 0, typeof(Light));
        lamp.GetComponent<Light>().intensity = 1;
        lamp.GetComponent<Light>().range = 10;
        var flicker = Build.Add<LightPropertyAnimator>(lamp);
        flicker.intensity = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(30, 0.2f, 0, 0), new Keyframe(60, -0.1f, 0, 0), new Keyframe(90, 0, 0, 0));
        flicker.intensity.postWrapMode = WrapMode.Loop;
        var trailer = At("TrailerCamera", null, new Vector3(0, 4, -5), 0);
        var trailerCam = Build.Go("Camera", trailer.transform, typeof(Camera), typeof(Animator));
        trailerCam.GetComponent<Camera>().enabled = false;
        Build.Add<TrailerCamera>(trailer).positionIndicator = Build.Go("PositionIndicator", trailer.transform);
    }

    static void Tool(MonoBehaviour unlock, F[] factions)
    {
        Build.Set(unlock, "forFactions", factions);
        Build.Set(unlock, "notificationImage", Build.BlankSprite());
        Build.Set(unlock, "fameToUnlockAt", 0.2f);
    }

    // An object at a world point, turned yaw degrees about the up axis.
    internal static GameObject At(string name, Transform parent, Vector3 position, float yaw, params Type[] components)
    {
        var go = Build.Go(name, parent, components);
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        return go;
    }

    internal static MeshRenderer Model(GameObject go)
    {
        Build.Add<MeshFilter>(go).mesh = new Mesh { name = go.name };
        var renderer = Build.Add<MeshRenderer>(go);
        renderer.material = new Material(Shader.Find("Standard"));
        return renderer;
    }

    // A root object (its highlight covers its own hierarchy) on the "Interactable" layer with a box to click.
    static GameObject Interactable(string name, Vector3 position, float yaw, Vector3 center, Vector3 size)
    {
        var go = At(name, null, position, yaw);
        go.layer = 9;
        var box = go.GetComponent<BoxCollider>() ?? Build.Add<BoxCollider>(go);
        box.center = center;
        box.size = size;
        Model(Build.Go("Model", go.transform));
        return go;
    }

    // Where an agent stands, facing yaw, to use an interactable.
    static void Stand(AgentInteractable target, Vector3 position, float yaw) =>
        Build.Set(target, "interactionTransform", At("Stand", target.transform, position, yaw).transform);

    // The floor on the "Walkable" layer, bigger than the room so the street outside is walkable too.
    internal static void Floor()
    {
        var floor = Build.Go("Floor", null, typeof(BoxCollider));
        floor.layer = 8;
        floor.transform.position = new Vector3(0, -0.05f, 0);
        floor.GetComponent<BoxCollider>().size = new Vector3(20, 0.1f, 20);
        Model(floor);
    }

    // The camera high above the room, looking straight down with world z as screen up.
    internal static Camera Camera()
    {
        var go = Build.Go("Main Camera", null, typeof(Camera), typeof(Bloom), typeof(ColorCorrectionCurves), typeof(CameraController), typeof(CursorSwapper));
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 10, 0);
        go.transform.rotation = Quaternion.Euler(90, 0, 0);
        var cam = go.GetComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 3.6f;
        go.GetComponent<Bloom>().bloomIntensity = 0.3f;
        go.GetComponent<ColorCorrectionCurves>().saturation = 1f;
        var cursor = go.GetComponent<CursorSwapper>();
        Build.Set(cursor, "defaultCursor", Build.BlankTexture(32, 32));
        Build.Set(cursor, "basicBrushCursor", Build.BlankTexture(32, 32));
        Build.Set(cursor, "hotspot", new Vector2(2, 30));
        return cam;
    }

    // The walk-in route from the street through the door into the room, under the given parent; the
    // Exit (tag "Exit") stands at its inner end, where leaving agents start the reversed route.
    internal static void Entrance(Transform parent)
    {
        var navPath = Build.Add<NavPath>(Build.Go("NavPath", parent));
        navPath.path = new[]
        {
            At("Street", navPath.transform, new Vector3(-8, 0, -2.5f), 90).transform,
            At("Doorway", navPath.transform, new Vector3(-6.5f, 0, -2.5f), 90).transform,
            At("Inside", navPath.transform, new Vector3(-4.5f, 0, -1.8f), 90).transform,
        };
        var exit = At("Exit", null, new Vector3(-4.5f, 0, -1.8f), 270, typeof(Exit));
        exit.tag = "Exit";
    }

    // Where the painting slots hang (x, z, facing yaw): the north wall first, then the east and west walls.
    static readonly Vector3[] SlotPlaces =
    {
        new Vector3(0, 3, 180), new Vector3(1.5f, 3, 180), new Vector3(-1.5f, 3, 180), new Vector3(3, 3, 180),
        new Vector3(-3, 3, 180), new Vector3(6, 0, 270), new Vector3(-6, 1.5f, 90), new Vector3(-4.5f, 3, 180),
    };

    // The painting slots, each a frame root holding an InteractablePainting with its frame styles
    // "Frame0".."Frame2", the stand point 1.2 in front and the inspector's camera view point; the
    // PaintingSlotIndexer lists them in save order.
    internal static InteractablePainting[] Slots(int count)
    {
        var slots = new InteractablePainting[count];
        for (int i = 0; i < count; i++)
        {
            var p = SlotPlaces[i];
            var frame = At("Frame " + (i + 1), null, new Vector3(p.x, 1.5f, p.y), p.z);
            var slot = Build.Go("PaintingSlot", frame.transform, typeof(BoxCollider));
            slot.layer = 9;
            var box = slot.GetComponent<BoxCollider>();
            box.size = new Vector3(1.2f, 1, 0.6f);
            for (int f = 0; f < 3; f++)
            {
                var style = Build.Go("Frame" + f, slot.transform);
                Model(style);
                style.SetActive(f == 0);
            }
            var painting = Build.Add<InteractablePainting>(slot);
            var front = frame.transform.position + frame.transform.forward * 1.2f;
            Stand(painting, new Vector3(front.x, 0, front.z), p.z - 180);
            Build.Set(painting, "cameraViewPoint", At("CameraViewPoint", slot.transform, frame.transform.position + frame.transform.forward * 2.5f, p.z - 180).transform);
            slots[i] = painting;
        }
        Build.Add<PaintingSlotIndexer>(Build.Go("PaintingSlots")).containers = slots;
        return slots;
    }

    // Floor triggers choosing the footstep sounds: wood in the room around the carpet by the bed (so stepping
    // off the carpet enters wood again), stone in the street.
    internal static void FootstepTriggers()
    {
        Trigger("Wood", new Vector3(-1.3f, 0.25f, 0), new Vector3(9.8f, 0.5f, 6.6f));
        Trigger("Wood", new Vector3(4.9f, 0.25f, -1.35f), new Vector3(2.6f, 0.5f, 3.9f));
        Trigger("Carpet", new Vector3(4.8f, 0.25f, 1.95f), new Vector3(2.4f, 0.5f, 2.7f));
        Trigger("Stone", new Vector3(-8.1f, 0.25f, -2.5f), new Vector3(3.8f, 0.5f, 3));
    }

    static void Trigger(string surface, Vector3 center, Vector3 size)
    {
        var go = Build.Go(surface + "Floor", null, typeof(BoxCollider), typeof(FootstepSelectorScript));
        go.tag = surface;
        go.layer = 2;
        go.transform.position = center;
        var box = go.GetComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
    }

    // The street ambience (a loop and random one-shots) and the room tone (three crossfaded loops).
    internal static void Ambience()
    {
        var gen = Build.Add<AmbienceGenerator>(Build.Go("Ambience"));
        Build.Set(gen, "loopSource", Build.Source(Build.Go("Loop", gen.transform), "StreetLoop", 60));
        Build.Set(gen, "clipSource1", Build.Source(Build.Go("Clip1", gen.transform), "Carriage", 4));
        Build.Set(gen, "clipSource2", Build.Source(Build.Go("Clip2", gen.transform), "Dog", 2));
        Build.Set(gen, "clipSource3", Build.Source(Build.Go("Clip3", gen.transform), "Bells", 6));
        Build.Set(gen, "loop", Build.Clip("StreetLoop", 60));
        Build.Set(gen, "oneShots", new[] { Build.Clip("Carriage", 4), Build.Clip("Dog", 2), Build.Clip("Bells", 6) });
        Build.Set(gen, "intensity", 40);
        Build.Set(gen, "size", 25);
        Build.Set(gen, "effectMaxVolume", 0.8f);
        Build.Set(gen, "loopVolume", 0.6f);

        var tone = Build.Add<AmbienceManager>(Build.Go("RoomTone"));
        tone.AmbienceLoop1 = Build.Source(Build.Go("Loop1", tone.transform), "RoomQuiet", 60);
        tone.AmbienceLoop2 = Build.Source(Build.Go("Loop2", tone.transform), "RoomMurmur", 60);
        tone.AmbienceLoop3 = Build.Source(Build.Go("Loop3", tone.transform), "RoomCrowd", 60);
        foreach (var loop in new[] { tone.AmbienceLoop1, tone.AmbienceLoop2, tone.AmbienceLoop3 })
            loop.loop = loop.playOnAwake = true;
        tone.AmbienceClip = Build.Source(Build.Go("Clip", tone.transform), "Cough", 1);
        tone.RandomSound = new[] { Build.Clip("Cough", 1), Build.Clip("Creak", 1) };
        tone.AmbienceLoopVolume = 0.5f;
        tone.FadeSpeed = 0.2f;
        tone.IntervalCountdownSet = 30;
    }
}

// Stands in for the door's animator state and its clip events: the "Trigger" plays the opening clip, whose
// events sound the door at its start (PlayDoorSound) and clear the way at its end (OnDoorOpen).
public class DoorAnimation : MonoBehaviour
{
    const float ClipLength = 1.5f;
    float left = -1;

    void Update()
    {
        if (left < 0 && GetComponent<Animator>().GetBool("Trigger")) { left = ClipLength; SendMessage("PlayDoorSound"); }
        else if (left > 0 && (left -= Time.deltaTime) <= 0) SendMessage("OnDoorOpen");
    }
}
