/*
 * Gives each test a game started through the host's scenes, with its own temporary data folder and
 * a log writer the test can read. Calling Start again within a test simulates a relaunch on the
 * same folder. Do runs host commands in order and stops at the first one the host rejects. Show
 * captures a single show command in its own writer, so it stays out of Out.
 */
using System;
using System.IO;
using UnityEngine;

// Starts the game through the host's scenes on a fresh data folder and drives it with host commands.
public abstract class Play : IDisposable
{
    protected readonly string Data = Directory.CreateTempSubdirectory().FullName;
    protected readonly StringWriter Out = new StringWriter();

    protected Play()
    {
        Start();
    }

    protected void Start(int seed = 1)
    {
        EngineHost.Reset();
        EngineHost.LogWriter = Out;
        EngineHost.DataPath = Data;
        EngineHost.Seed(seed);
        Scenes.Register();
        EngineHost.LoadScene(0);
        EngineHost.Step();
    }

    protected bool Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            if (!Program.Execute(command, Out))
            {
                return false;
            }
        }
        return true;
    }

    protected string Show(string name = null)
    {
        StringWriter screen = new StringWriter();
        Program.Execute(name == null ? "show" : "show " + name, screen);
        return screen.ToString();
    }

    protected static PlayerInforConfig Config
    {
        get { return GameMain.Instance.config; }
    }

    public void Dispose()
    {
        EngineHost.Reset();
        EngineHost.LogWriter = Console.Out;
    }
}
