// The endings "ActWin3.1" … "ActWin3.4" (credits and epilogue over the gallery, the sold paintings on
// the frames, visitors browsing) and the lose scene "ActLoseBroke". Same room and camera as the acts.
using UnityEngine;
using UnityEngine.UI;

public static class EndingScenes
{
    public static void Register()
    {
        Ending("ActWin3.1", new Color(0.95f, 0.95f, 0.92f), "Customer.Minimalist", "Customer.Mats", "Special.Gustave",
            "You painted less and less, until the Minimalists called it perfection.", "Your empty canvases hang in every museum.");
        Ending("ActWin3.2", new Color(0.9f, 0.55f, 0.2f), "Customer.Designer", "Customer.Mats", "Special.Gustave",
            "Your paintings became posters, then wallpaper, then fashion.", "The whole city wears your colours.");
        Ending("ActWin3.3", new Color(0.7f, 0.1f, 0.15f), "Customer.Expressionist", "Customer.Punk", "Special.Celestine",
            "Your brush ran wild, and the Expressionists carried you through the streets.", "Nobody ever painted louder.");
        Ending("ActWin3.4", new Color(0.35f, 0.2f, 0.5f), "Customer.Aristocrat", "Customer.Punk", "Special.Celestine",
            "The Aristocrats hung your paintings in every palace of the land.", "You never paid rent again.");
        EngineHost.RegisterScene("ActLoseBroke", BuildLose);
    }

    static void Ending(string scene, Color background, string visitors, string others, string critic, string epilogue, string coda)
    {
        EngineHost.RegisterScene(scene, () =>
        {
            var end = Build.Go("EndGame", null, typeof(AIAgentStorage), typeof(EndGameSequencer), typeof(EndGamePaintingFiller), typeof(EndGameAgentSpawner));
            var sequencer = end.GetComponent<EndGameSequencer>();
            Build.Set(sequencer, "useCustomBackgroundColor", true);
            Build.Set(sequencer, "backgroundColor", background);
            Build.Set(sequencer, "epilogueText", new[]
            {
                new EndScreenTextSequencePart { text = epilogue, delay = 0.5f, duration = 5 },
                new EndScreenTextSequencePart { text = coda, delay = 1, duration = 4 },
            });
            Build.Set(sequencer, "autoTransition", true);
            Build.Set(sequencer, "autoTransitionWaitTime", 15f);
            Build.Set(end.GetComponent<EndGamePaintingFiller>(), "paintingMesh", new Mesh { name = "Canvas" });
            var spawner = end.GetComponent<EndGameAgentSpawner>();
            Build.Set(spawner, "agentSpawnLocation", ActScenes.At("Agent Spawn Location", end.transform, new Vector3(-9.5f, 0, -2.5f), 90).transform);
            Build.Set(spawner, "agentSpawnOrder", new[] { visitors, others, visitors, "Customer.Hipster", visitors, critic });
            Build.Set(spawner, "agentSpawnInterval", 1f);
            ActScenes.Entrance(end.transform);

            ActScenes.Floor();
            ActScenes.Camera();
            ActScenes.Slots(8);
            ActScenes.FootstepTriggers();
            ActScenes.Ambience();

            // Over the gallery: the white of the trip fading in, and the link to the game's web page.
            var canvas = Build.Rect("EndingCanvas", null, 640, 360, 1280, 720);
            Build.Add<Canvas>(canvas.gameObject);
            Build.Add<GraphicRaycaster>(canvas.gameObject);
            var trip = Build.Add<GraphicalTrip>(canvas.gameObject);
            trip.whiteScreen = Build.Add<Image>(Build.Rect("WhiteScreen", canvas, 640, 360, 1280, 720).gameObject);
            trip.whiteVignette = Build.Add<Image>(Build.Rect("WhiteVignette", canvas, 640, 360, 1280, 720).gameObject);
            trip.duration = 30;
            var opener = Build.Add<GreenlightWebsiteOpener>(canvas.gameObject);
            Build.Set(opener, "source", scene);
            var website = Build.Button("Website", canvas, opener.OpenWebsite);
            website.transform.position = new Vector3(1180, 30, 0);
        });
    }

    // Broke: the save is cleared, and the only way on is Exit (Submit presses it too).
    static void BuildLose()
    {
        Build.Add<RemoveSaveOnSceneLoad>(Build.Go("GameManager"));
        ActScenes.Floor();
        ActScenes.Camera();
        var canvas = Build.Rect("LoseCanvas", null, 640, 360, 1280, 720);
        Build.Add<Canvas>(canvas.gameObject);
        Build.Add<GraphicRaycaster>(canvas.gameObject);
        var ui = Build.Add<LoseUI>(canvas.gameObject);
        Build.Add<Image>(Build.Rect("Background", canvas, 640, 360, 1280, 720).gameObject).color = Color.black;
        Build.Label("Title", canvas, "You are broke.").transform.position = new Vector3(640, 420, 0);
        Build.Label("Text", canvas, "The bills were higher than the sales. The gallery is closed.").transform.position = new Vector3(640, 370, 0);
        var exit = Build.SendButton("Exit", canvas, ui, "OnExitButtonPressed");
        exit.transform.position = new Vector3(640, 280, 0);
        Build.Add<OnEnterEvent>(exit.gameObject).SendMessegeUpwards = "OnExitButtonPressed";
    }
}
