// The start: builds the main scene from the project's classes and runs the player loop on
// commands read from standard input, one a line, until "quit" or the end of input.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int seed = 0;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else if (args[i] == "--save") Engine.SaveFolder = args[++i];
            else if (args[i] == "--channel") AdsManager.ChannelName = Enum.Parse<AdsManager.AndroidChannelName>(args[++i]);
        }

        var host = new GameHost(seed);
        string line;
        while (!host.HasQuit && (line = Console.ReadLine()) != null)
        {
            host.Run(line);
        }
        return 0;
    }
}
