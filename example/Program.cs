// Starts the game: loads the Game scene, then reads one command a line (README.md lists them) and
// prints, after each, what the stand-ins said and what the screen shows. End of input quits.
using System;

var game = new Game();
Console.WriteLine(game.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
    Console.WriteLine("> " + line.Trim());
    var problem = game.Do(line);
    foreach (var said in game.TakeLog()) Console.WriteLine("  " + said);
    if (problem != null) Console.WriteLine("  ! " + problem);
    Console.WriteLine(game.Screen());
}
game.Quit();
foreach (var said in game.TakeLog()) Console.WriteLine("  " + said);
