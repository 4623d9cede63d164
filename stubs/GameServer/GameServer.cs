// Stand-in for the game's web server (www.game-studio.example, game_requests/*.php), which cannot be had here.
// It answers from game_server.txt beside it and keeps each device's ranking stats while the program runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class GameServer
{
    public const string host = "www.game-studio.example";
    static Dictionary<string, string> data;
    static Dictionary<string, int[]> players;

    static void Load ()
    {
        if (data != null)
            return;
        string[] lines = File.ReadAllLines (Path.Combine (AppContext.BaseDirectory, "GameServer", "game_server.txt"))
            .Where (l => l.Length > 0 && !l.StartsWith ("#")).ToArray ();
        data = lines.Select (l => l.Split (new [] { '=' }, 2)).Where (f => f [0] != "player").ToDictionary (f => f [0], f => f [1]);
        // player=device:total_points:feet_pulled:avg_pull
        players = lines.Where (l => l.StartsWith ("player=")).Select (l => l.Substring (7).Split (':'))
            .ToDictionary (f => f [0], f => f.Skip (1).Select (int.Parse).ToArray ());
    }

    // The request is named by its "request" or "action" field.
    public static string Answer (string path, Dictionary<string, string> fields)
    {
        Load ();
        string request;
        if (!fields.TryGetValue ("request", out request))
            fields.TryGetValue ("action", out request);
        if (request == "SubmitRanking")
            return SubmitRanking (fields);
        string answer;
        return request != null && data.TryGetValue (request, out answer) ? answer : string.Empty;
    }

    // Keeps the device's stats; answers players|total points rank|feet pulled rank|average pull rank.
    static string SubmitRanking (Dictionary<string, string> fields)
    {
        int[] stats = new [] { "total_points", "feet_pulled", "avg_pull" }.Select (k => int.Parse (fields [k])).ToArray ();
        players [fields ["device_id"]] = stats;
        IEnumerable<int> ranks = Enumerable.Range (0, 3).Select (i => 1 + players.Values.Count (p => p [i] > stats [i]));
        return players.Count + "|" + string.Join ("|", ranks);
    }
}
