// The start: dotnet run --project example -- <Script> [<Method>] [pref=value ...] [open=field ...] [tap.key=value ...]
// Runs one script as Unity would, against the game server stand-in, and prints the screen it leaves.
using System;
using System.Collections.Generic;
using System.Linq;

if (args.Length == 0)
{
    Console.WriteLine("usage: dotnet run --project example -- <Script> [<Method>] [pref=value ...] [open=field ...] [tap.key=value ...]");
    return 2;
}
var prefs = new Dictionary<string, string>();
var open = new List<string>();
Dictionary<string, object> tap = null;
string method = null;
foreach (string arg in args.Skip(1))
{
    int eq = arg.IndexOf('=');
    if (eq < 0)
        method = arg;
    else if (arg.StartsWith("open="))
        open.Add(arg.Substring(eq + 1));
    else if (arg.StartsWith("tap."))
        (tap ??= new Dictionary<string, object>())[arg.Substring(4, eq - 4)] = arg.Substring(eq + 1);
    else
        prefs[arg.Substring(0, eq)] = arg.Substring(eq + 1);
}
try
{
    var stage = Stage.Run(args[0], method, prefs, open, tap);
    Console.WriteLine("--- screen ---");
    Console.WriteLine(stage.Report());
    return 0;
}
catch (ArgumentException e)
{
    Console.WriteLine(e.Message);
    return 2;
}
