using System;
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
        BackController.isPurchased = false;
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
