// The host's part: `dotnet run --project examples/Player -- --server HOST:PORT --lrs URL`, then one command a line.
using System;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Reads options in pairs. An unknown option is skipped together with its value, and a
            // last option with no value after it is ignored.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--server") GlobalControl.AjustServerIp(args[i + 1]);
                if (args[i] == "--lrs") GlobalControl.lrsAddress = args[i + 1];
            }
            Host.Start("MenuScene");
            Console.WriteLine(Host.Screen());
            string line;
            // Stops at the end of input or once the game has asked to quit. Each command is echoed
            // before its result, so the transcript reads in order.
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                string problem = Host.Run(line);
                if (problem != null) Console.WriteLine(problem);
                Console.WriteLine(Host.Screen());
            }
        }
    }
}
