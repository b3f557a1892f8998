/*
 * What every test shares: a new persistent data folder, the scenes that example/ makes, and the
 * host's typed commands, with what the game prints. The engine is one world, so tests run one at
 * a time.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected Game()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        Console.SetOut(output);
        Scenes.Register();
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    // Types the lines and returns what the game printed since the last Play.
    protected string Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Command(line);
        }
        string printed = output.ToString();
        output.GetStringBuilder().Clear();
        return printed;
    }

    protected void TakePhotos(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Play("click ScanManager PhotoGraph", "wait 0.5");
        }
        Written();
    }

    // Pictures are written on another thread, as on the phone, where a player takes longer to
    // look at them than a test: wait until each file is closed.
    protected static void Written()
    {
        foreach (string png in Directory.GetFiles(Application.persistentDataPath, "*.png"))
        {
            SpinWait.SpinUntil(() =>
            {
                try
                {
                    File.Open(png, FileMode.Open, FileAccess.Read, FileShare.None).Dispose();
                    return true;
                }
                catch (IOException)
                {
                    return false;
                }
            }, 5000);
        }
    }

    // Boots Zero and goes through the title and loading screens to the scan screen.
    protected ScanManager Scan()
    {
        PlayerLoop.Boot("Zero");
        Play("wait 0.1", "click BeginManger Begin", "wait 0.5");
        return Find<ScanManager>("ScanManager");
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
