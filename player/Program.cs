// The start: does the engine's part for the game in src/ on the stand-ins in stubs/.
// dotnet run --project player [--seed N] [--prefs FILE] [--screen WxH], then commands on standard input.
using System;
using UnityEngine;

int seed = Environment.TickCount;
string prefs = "prefs.txt";
int width = 1080, height = 1920;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--seed": seed = int.Parse(args[i + 1]); break;
        case "--prefs": prefs = args[i + 1]; break;
        case "--screen":
            string[] size = args[i + 1].Split('x');
            width = int.Parse(size[0]);
            height = int.Parse(size[1]);
            break;
    }
}

Player.Launch(prefs, seed, width, height);
Player.Settle();
Console.Write(Player.Screen());
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    Player.Run(line);
    Console.Write(Player.Screen());
}
if (!Engine.quit) Engine.Quit();
