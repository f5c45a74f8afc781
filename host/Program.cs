using System;
using UnityEngine;

/// <summary>
/// The start of the program: takes the server's address (--server URL, or GAME_SERVER_URL),
/// loads the first scene, then runs the typed commands from standard input, one a line, until quit,
/// the game quitting, or the end of the input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--server")
                server = args[i + 1];
        }
        if (string.IsNullOrEmpty(server))
        {
            Console.Error.WriteLine("usage: host --server URL (or set GAME_SERVER_URL)");
            return 2;
        }

        GameHost.Start(server);
        GameHost.Run(Commands.SettleTime);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Commands.Execute(line, Console.Out) || Application.QuitRequested)
                break;
        }
        return 0;
    }
}
