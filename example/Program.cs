using System;

// Starts the game on the main menu, then reads one command a line until the input ends or the
// game quits.
Game.Start();
string line;
while (!Game.Quit && (line = Console.ReadLine()) != null)
    Game.Command(line);
