using System;
using UnityEngine;

namespace InheritHost
{
    /// <summary>
    /// dotnet run --project examples/Host [seed]
    /// Reads one command a line from standard input and prints the screen after each.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.WriteLine(Session.Start(args.Length > 0 ? int.Parse(args[0]) : (int?)null));

            string line;
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                Console.WriteLine(Session.Do(line));
            }
        }
    }
}
