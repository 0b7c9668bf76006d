using System;
using UnityEngine;

// Builds the scene, runs each command line from standard input, prints what `show` returns.
var scene = GameScene.Build();
string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        Console.Write(scene.Run(line));
    }
    catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("bad command: " + line.Trim());
    }
}
foreach (var error in EngineHost.Errors)
    Console.WriteLine("error: " + error);
