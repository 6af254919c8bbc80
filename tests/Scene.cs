using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a new phone: its own empty preferences folder.
public abstract class Scene
{
    protected Scene()
    {
        string path = Path.Combine(Path.GetTempPath(), "quiz-tests", Guid.NewGuid().ToString());
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", path);
        Environment.SetEnvironmentVariable("GOOGLE_ACCOUNT", null);
        Environment.SetEnvironmentVariable("FIREBASE_INVITE", null);
        BackController.isPurchased = false;
    }

    // What a signed-in player's phone holds: the login's private key.
    protected static Dictionary<string, string> SignedIn(params string[] prefs)
    {
        var all = new Dictionary<string, string> { ["PrivateKey"] = GameServer.PrivateKey("test-player"), ["LoginCompleted"] = "yes" };
        foreach (string pref in prefs)
            all[pref.Split('=')[0]] = pref.Split('=')[1];
        return all;
    }

    // Runs the stage on a phone without network: nothing answers at the game server's address.
    protected static Stage Offline(Func<Stage> run)
    {
        string server = Environment.GetEnvironmentVariable("GAME_SERVER");
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:9");
        try
        {
            return run();
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", server);
        }
    }

    // Runs the stage and gives what it printed.
    protected static string Printed(Action run)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            run();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
