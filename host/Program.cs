// The start: builds the scene, then reads commands on standard input until `quit` or the game exits.
using System;
using UnityEngine;

namespace SolitaireHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Starts with default options; only --celebrate changes them.
            SceneOptions o = new SceneOptions();
            for (int i = 0; i < args.Length; i++)
            {
                // --celebrate needs a following word; as the last argument it falls through to the
                // usage message.
                if (args[i] == "--celebrate" && i + 1 < args.Length)
                {
                    AnimatorCtrl.Type type;
                    // Names are matched without regard to case, and None is rejected because it
                    // selects no animation; the exit code 2 marks a usage error.
                    if (!Enum.TryParse(args[++i], true, out type) || type == AnimatorCtrl.Type.None)
                    {
                        Console.Error.WriteLine("--celebrate takes Circle, FourCircle or ArchimedeanSpiralAnimator");
                        return 2;
                    }
                    o.Celebrate = type;
                    int variant;
                    // An optional integer after the type is taken as the variant and consumed; any
                    // other word is read as the next option and fails as unknown.
                    if (i + 1 < args.Length && int.TryParse(args[i + 1], out variant))
                    {
                        o.Variant = variant;
                        i++;
                    }
                }
                else
                {
                    // Any other argument ends the run with the usage text and code 2.
                    Console.Error.WriteLine("usage: dotnet run --project host [-- --celebrate <Circle|FourCircle|ArchimedeanSpiralAnimator> [variant]]");
                    return 2;
                }
            }

            SceneBuilder scene = SceneBuilder.Build(o);
            Commands commands = new Commands(scene);
            // Settles before the first dump so the board is printed after the deal has finished
            // moving.
            commands.Settle();
            Console.WriteLine(Commands.Show(scene));
            Console.WriteLine("type a command (help lists them)");

            string line;
            // The loop ends on end of input, on "quit", or when the game itself exits (for example
            // Escape with no dialog open).
            while (!Driver.HasQuit && (line = Console.ReadLine()) != null)
            {
                string cmd = line.Trim();
                if (cmd.Length == 0) continue;
                if (cmd == "quit") break;
                // "help" and "quit" are handled here, before Run, and only in lowercase exact
                // form.
                if (cmd == "help")
                {
                    Console.WriteLine(Commands.Help);
                    continue;
                }
                // With piped input each command is echoed, so the transcript shows which command
                // produced which state.
                if (Console.IsInputRedirected) Console.WriteLine("> " + cmd);
                string output = commands.Run(cmd);
                if (output != null) Console.WriteLine(output);
            }
            // When the game has already quit, Application.Quit is not called a second time.
            if (Driver.HasQuit) Console.WriteLine("the game has exited");
            // Closing the host closes the app: PlayerPrefs are written as at any quit.
            else Application.Quit();
            return 0;
        }
    }
}
