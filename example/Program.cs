// The host's part of the app: builds a scene, runs its frames and reads taps and typing as commands
// from standard input, printing what changed on screen after each. Arguments: [app|game] [prefs file].
using System;
using UnityEngine;

PlayerPrefs.Open(args.Length > 1 ? args[1] : "device.prefs");
Console.Write(Host.Open(args.Length > 0 && args[0] == "game" ? GameScene.Build : AppScene.Build));
string line;
while (!Host.quit && (line = Console.ReadLine()) != null && line != "quit")
{
    if (line.Trim() != string.Empty)
    {
        Console.Write((Console.IsInputRedirected ? "> " + line + "\n" : string.Empty) + Host.Do(line));
    }
}
Engine.Clear();
