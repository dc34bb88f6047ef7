// The start: builds the scene, then reads one command a line from standard input and prints the
// screen after each. The first argument names the PlayerPrefs file.
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            PlayerPrefs.FilePath = args.Length > 0 ? args[0] : "playerprefs.txt";
            var game = new Game();
            Console.WriteLine(game.Screen());
            string line;
            while (!game.HasQuit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                string message = game.Run(line);
                if (message != null) Console.WriteLine(message);
                if (game.HasQuit) break;
                Console.WriteLine(game.Screen());
            }
            // Unity writes the preferences to disk when the application quits.
            PlayerPrefs.Save();
            Console.WriteLine("Goodbye.");
        }
    }
}
