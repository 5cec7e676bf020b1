using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the game through the example host, in a fresh temporary data folder, with the log captured
// and the random numbers seeded, so that customers come and choose alike in every run.
public abstract class GameTest : IDisposable
{
    protected readonly string persistent = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(log);
        Host.Setup(persistent);
        UnityEngine.Random.InitState(7);
        EngineHost.Boot("main");
        EngineHost.Run(3);
    }

    // Runs host command lines and returns what they printed.
    protected string Do(params string[] lines)
    {
        var output = new StringWriter();
        foreach (var line in lines)
            Host.Execute(line, output);
        return output.ToString();
    }

    protected string Screen() => Do("screen");

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    // Starts a new game and waits until the act has loaded and its curtains are open.
    protected void NewGame()
    {
        Do("click StartButton");
        WaitForScene("Act1.1");
    }

    // An act change takes about 30 s of frames: it runs in the camera reset's slow motion.
    protected static void WaitForScene(string scene)
    {
        RunUntilActive(scene);
        EngineHost.Run(3);
    }

    // The program quit and started again on the same data folder.
    protected void Restart()
    {
        Host.Setup(persistent);
        UnityEngine.Random.InitState(7);
        EngineHost.Boot("main");
        EngineHost.Run(3);
    }

    protected static string Active => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected static void RunUntilActive(string scene)
    {
        for (int i = 0; i < 160 && (Active != scene || Time.timeScale != 1); i++) EngineHost.Run(0.25f);
        Assert.Equal(scene, Active);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Console.SetOut(console);
        try { Directory.Delete(persistent, true); } catch (IOException) { }
    }
}
