// The start: `dotnet run --project example -- Epic` (or LAB) loads the scene, then reads one command
// a line from standard input and prints what it did and the labels' texts.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scene scene = Scene.Load(args.Length > 0 ? args[0] : "Epic");
        Console.WriteLine(scene.Labels());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim() == "") continue;
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            string answer = scene.Tap(line);
            if (answer != null) Console.WriteLine(answer);
            Console.WriteLine(scene.Labels());
        }
        Engine.Quit();
    }
}
