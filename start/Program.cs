// The start: does the engine's part. It loads "Menu", then takes typed commands that stand for the player's touches.
using System;
using System.Globalization;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        /// <summary>
        /// The help text is printed once at the start and again for any unknown command.
        /// </summary>
        const string Help = "commands: click <path> | type <path> <text> | drag <path> <path or -> | split <path> <path> | hold <path> <dx> <dy> <seconds> | key <name> | wait <seconds> | show | quit";

        public static int Main(string[] args)
        {
            // Logging stays quiet unless GAME_LOG is set, to any value.
            Debug.quiet = Environment.GetEnvironmentVariable("GAME_LOG") == null;
            Scenes.RegisterAll();
            // Scenes are registered before "Menu" loads, and one frame runs so the first screen
            // printed is the loaded menu.
            Engine.LoadScene("Menu");
            Engine.Frame();
            Console.Write(Player.Screen());
            Console.WriteLine(Help);
            string line;
            // The loop ends when the engine asks to quit or when input runs out and ReadLine
            // returns null.
            while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                // The input splits at the first space: "drag A B" gives the command "drag" and the
                // rest "A B"; a single word gives an empty rest.
                int space = line.IndexOf(' ');
                string command = space < 0 ? line : line.Substring(0, space);
                string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                switch (command)
                {
                    case "click":
                        if (!Player.Click(rest)) Console.WriteLine("nothing active at " + rest);
                        break;
                    case "type":
                        if (!Player.Type(rest)) Console.WriteLine("no active input at the start of " + rest);
                        break;
                    case "drag":
                        if (!Player.Drag(rest)) Console.WriteLine("drag takes two active paths (or - for outside): " + rest);
                        break;
                    case "split":
                        if (!Player.Split(rest)) Console.WriteLine("split takes two active paths: " + rest);
                        break;
                    case "hold":
                        if (!Player.Hold(rest)) Console.WriteLine("usage: hold <path> <dx> <dy> <seconds> (an active path, numbers)");
                        break;
                    case "key":
                        Player.Key(rest);
                        break;
                    case "wait":
                        float seconds;
                        // The invariant culture reads "0.5" the same in every locale, and text
                        // that is not a number prints the usage.
                        if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) Player.Wait(seconds);
                        else Console.WriteLine("wait takes seconds");
                        break;
                    case "show":
                        Console.Write(Player.Screen());
                        break;
                    case "quit":
                        Application.Quit();
                        break;
                    default:
                        Console.WriteLine(Help);
                        break;
                }
            }
            // At end of input Quit is called unless a quit was already requested; Main always
            // returns 0.
            if (!Engine.quitRequested) Application.Quit();
            return 0;
        }
    }
}
