using System;
using System.IO;

namespace Example
{
    // dotnet run --project example -- <Scene> [input-file]: opens the scene and plays the typed
    // commands from the file or from standard input.
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- <Scene> [input-file]");
                return 1;
            }
            using var player = new Player(Console.WriteLine);
            using var input = args.Length > 1 ? File.OpenText(args[1]) : Console.In;
            player.Open(args[0]);
            string line;
            while ((line = input.ReadLine()) != null)
                player.Run(line);
            player.Wait(1f);
            return 0;
        }
    }
}
