// Stand-in for the game's server: an HTTP server on a free 127.0.0.1 port that serves the API the scripts call
// (form POSTs, JSON answers) from data.json beside it, computing each answer from the request. It does not check
// the requests' signatures. Image addresses point back at it and serve one blank PNG placeholder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

public static class GameServer
{
    // The secret that the app's SceneController decrypts the login token with.
    const string TokenKey = "REPLACE_WITH_32_CHAR_AES_KEY_000";
    const string TokenIV = "REPLACE_WITH_IV_";

    static readonly JsonNode data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
    static readonly Stopwatch uptime = Stopwatch.StartNew();

    // The players that have logged in, by source_id, with the form they sent.
    public static readonly Dictionary<string, Dictionary<string, string>> players = new Dictionary<string, Dictionary<string, string>>();

    // Starts the server and gives its base address.
    public static string Start()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Serve(context);
                }
                catch (Exception e)
                {
                    context.Response.StatusCode = 500;
                    context.Response.Close(Encoding.UTF8.GetBytes(e.Message), false);
                }
            }
        }) { IsBackground = true }.Start();
        return "http://127.0.0.1:" + port;
    }

    // The player's private key: made from the account's source_id, at least 32 characters.
    public static string PrivateKey(string sourceId) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("player:" + sourceId)));

    static void Serve(HttpListenerContext context)
    {
        var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
        string path = context.Request.Url.AbsolutePath;
        byte[] body;
        if (path.StartsWith("/images/"))
        {
            context.Response.ContentType = "image/png";
            body = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "blank.png"));
        }
        else
        {
            string imageBase = "http://" + context.Request.Url.Authority + "/images/";
            JsonNode answer = path switch
            {
                "/v1/login" => Login(form),
                "/v1/trnts/" => Tournaments(form["key"], imageBase),
                "/v1/tournaments/" => Tournament(form["tid"], imageBase),
                "/v1/inappdata" => new JsonObject { ["coins"] = Items("coins"), ["booster"] = Items("booster") },
                "/v1/quiz/power" => Power(form["game_id"], form["booster"]),
                _ => null
            };
            context.Response.StatusCode = answer == null ? 404 : 200;
            context.Response.ContentType = "application/json";
            body = Encoding.UTF8.GetBytes((answer ?? new JsonObject { ["message"] = "no such API" }).ToJsonString());
        }
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }

    static JsonNode Login(System.Collections.Specialized.NameValueCollection form)
    {
        string sourceId = form["source_id"];
        lock (players)
            players[sourceId] = form.AllKeys.ToDictionary(key => key, key => form[key]);
        using var aes = Aes.Create();
        aes.Key = Encoding.ASCII.GetBytes(TokenKey);
        aes.IV = Encoding.ASCII.GetBytes(TokenIV);
        byte[] token = aes.EncryptCbc(Encoding.ASCII.GetBytes(PrivateKey(sourceId)), aes.IV);
        int coins = (int)data["welcome_coins"] + (string.IsNullOrEmpty(form["key7"]) ? 0 : (int)data["invite_bonus"]);
        return new JsonObject
        {
            ["token"] = Convert.ToBase64String(token),
            ["share_text"] = "Play quiz tournaments with me: http://quiz.invalid/invite/" + sourceId,
            ["coins"] = coins
        };
    }

    static IEnumerable<JsonNode> Active() =>
        data["tournaments"].AsArray().Where(t => TimeLeft(t) > 0);

    static long TimeLeft(JsonNode tournament) => Math.Max(0, (long)tournament["time_left"] - (long)uptime.Elapsed.TotalSeconds);

    static JsonNode TopScore(JsonNode tournament) =>
        tournament["leaderboard"].AsArray().Select(row => (int?)row["score"]).Max();

    // key "2": all tournaments, "1": those the player is playing.
    static JsonNode Tournaments(string key, string imageBase) => new JsonObject
    {
        ["tournaments"] = new JsonArray(Active().Where(t => key == "2" || key == "1" && (bool)t["playing"]).Select(t => (JsonNode)new JsonObject
        {
            ["id"] = (string)t["id"],
            ["image"] = imageBase + t["id"] + ".png",
            ["title"] = (string)t["title"],
            ["prize_money"] = (string)t["prize_money"],
            ["entry_fees"] = (int)t["entry_fees"],
            ["time_left"] = TimeLeft(t),
            ["top_score"] = TopScore(t)
        }).ToArray())
    };

    // The tournament as an array (0 id, 1 title, 2 description, 3 entry fees, 4 top score, 5 prize, 6 image,
    // 7 time left) and its leaderboard rows (0 player, 1 score, 2 name, 3 rank); no tournament when it is not active.
    static JsonNode Tournament(string tid, string imageBase)
    {
        var t = Active().FirstOrDefault(t => (string)t["id"] == tid);
        if (t == null)
            return new JsonObject { ["message"] = "Tournament is not active" };
        var rows = t["leaderboard"].AsArray().OrderByDescending(row => (int)row["score"]).ToList();
        return new JsonObject
        {
            ["tournament"] = new JsonArray((string)t["id"], (string)t["title"], (string)t["description"], (int)t["entry_fees"],
                TopScore(t), (string)t["prize_money"], imageBase + t["id"] + ".png", TimeLeft(t)),
            ["leaderboard"] = new JsonArray(rows.Select((row, i) => (JsonNode)new JsonArray(
                (string)row["player"], (int)row["score"], (string)row["name"], i + 1)).ToArray())
        };
    }

    static JsonNode Items(string kind) =>
        new JsonArray(data[kind].AsArray().Select(item => (JsonNode)new JsonObject { ["title"] = (string)item["title"], ["amount"] = (int)item["amount"] }).ToArray());

    // The game's score with the booster's multiplier applied, and the total that the boosted score gives.
    static JsonNode Power(string gameId, string booster)
    {
        var game = data["games"].AsArray().FirstOrDefault(g => (string)g["id"] == gameId);
        var boost = data["booster"].AsArray().FirstOrDefault(b => (string)b["sku"] == booster);
        if (game == null || boost == null)
            return new JsonObject { ["message"] = "no such game or booster" };
        int score = (int)game["score"] * (int)boost["multiplier"];
        return new JsonObject { ["score"] = score, ["totalscore"] = (int)game["totalscore"] - (int)game["score"] + score };
    }
}
