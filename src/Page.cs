/*
 * Menu pages; UserControl returns MenuManager to Main when the user logs out.
 */
using System;

[System.Serializable()]
public enum Page {
	None = 0,
	Main = 1,
	Options = 2,
	Leaderboard = 3,
	LevelSelection = 4
}
