// The console host's entry: commands from a file named as the argument, else from standard input.
using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            var host = new Host(Console.Out);
            host.Start();
            string line;
            while (!host.Quit && (line = input.ReadLine()) != null)
                host.Execute(line);
            return 0;
        }
    }
}
