using System;

// The start: plays the game's two scenes from commands typed one a line, printing what a player would see.
var host = new Host();
Console.WriteLine(Host.Usage);
Console.WriteLine(host.Status());
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine(host.Do(line));
    if (line.Trim().ToLowerInvariant() == "quit") break;
}
