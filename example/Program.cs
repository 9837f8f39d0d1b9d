using System;
using UnityEngine;

/// <summary>
/// The start: builds what the game's scene held, opens the main menu as the game does, then turns each
/// typed line into input and runs frames between them; at the end the player leaves the game. What the game logs
/// goes to standard output.
/// </summary>
public static class Program
{
	public static void Main()
	{
		GameScene.Build();
		Commands.Wait(1f);
		Console.WriteLine("Commands: tap <object name>, press <x> <y>, back, wait <seconds>, show, quit");
		string line;
		while(!Application.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if(line == "quit")
			{
				break;
			}
			if(line.Length > 0)
			{
				Console.WriteLine("> " + line);
				Console.Write(Commands.Execute(line));
			}
		}
		Host.Pause(true);
	}
}
