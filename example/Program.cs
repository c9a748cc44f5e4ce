/*
 * Reads commands from the file named by the first argument, or from standard input, and passes
 * each line to Host.Execute. Each non-null answer is printed, until input ends or a quit is
 * requested.
 */
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        Host.Start();
        Console.WriteLine("scene " + Application.loadedLevelName + " (commands: click PATH, wait S, key NAME, hit A B SPEED, touch A B, show, prefs, quit)");
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            string answer = Host.Execute(line);
            if (answer != null)
                Console.WriteLine(answer);
        }
        return 0;
    }
}
