using UnityEngine;

/// <summary>
/// The stadium and ball tables. The names choose the game modes (GameManager.ChangeStadium
/// and the ball checks compare them), the fixed indices are the ones the code names
/// (70 the default arena, 78 the tutorial, 81..94 the special modes).
/// </summary>
public static partial class StaticVariables
{
	public static string[] stadiums = {
		"Classic", "Small", "Big", "Huge", "Classic Snow", "Small Snow", "Big Snow", "Huge Snow", "Classic Hall", "Classic Hall 2",
		"Classic Urban", "Classic Urban N", "Big Easy", "Huge Easy", "Small Hall", "Small PPong", "Pool", "PPong C Snow", "Ping Pong Snow", "Real F. Snow",
		"Real Soccer S", "Real Soccer N", "Classic Night", "Small Night", "Big Night", "Huge Night", "Classic Sand", "Small Sand", "Big Sand", "Huge Sand",
		"Classic Ice", "Small Ice", "Big Ice", "Classic Wood", "Small Wood", "Classic Metal", "Small Metal", "Penalties", "Zones", "Classic PPong",
		"Old School", "Old School Big", "Classic Grass", "Small Grass", "Big Grass", "Huge Grass", "Race 01", "Race 02", "Race 03", "Race Speedway",
		"Classic Park", "Small Park", "Big Park", "Classic Roof", "Small Roof", "Big Roof", "Classic Beach", "Small Beach", "Big Beach", "Classic Desert",
		"Small Desert", "Big Desert", "Classic Moon", "Small Moon", "Big Moon", "Classic Space", "Small Space", "Classic Stadium", "Darts Ping Pong", "Basket Urban",
		"Classic Arena", "Real Soccer", "Big Arena", "Small Arena", "Huge Arena", "Volleyball", "Volleyball Night", "Hockey", "Tutorial", "Darts",
		"Classic Garden", "One Goal", "Last Man Standing", "Ranked", "Handball", "Battle Royale", "Fire", "Racing Ball", "Darts 3 Balls", "Targets",
		"Targets 2", "Targets 3", "Racing Balls", "Three Balls", "Classic Hall 3"
	};

	// The screenshot of each stadium in GameManager.stadiumScreens: one a stadium.
	public static int[] stadiumScreens = Identity(95);

	public static string[] balls = {
		"Classic Ball", "Home", "Away", "Beach Ball", "Old Ball", "Golden Ball", "Silver Ball", "Bronze Ball", "Crazy Ball", "Low Ball",
		"Intergalactic Ball", "Fire Ball", "Ice Ball", "Earth Ball", "Moon Ball", "Tennis Ball", "Rugby Ball", "Frisbee", "Hockey Puck", "Cube Ball",
		"Fire Hockey Puck", "Pumpkin Ball", "Snow Ball", "Eye Ball", "Pool Ball", "Disco Ball", "Watermelon", "Donut", "Pizza Ball", "Cookie Ball",
		"Camo Ball", "Red Ball", "Blue Ball", "Green Ball", "Yellow Ball", "Pink Ball", "Black Ball", "White Ball", "Star Ball", "Heart Ball",
		"Skull Ball", "Smile Ball", "Retro Ball", "Pixel Ball", "Metal Ball", "Wood Ball", "Glass Ball", "Neon Ball", "Zebra Ball", "Tiger Ball",
		"Basketball", "Basketball Classic", "Basketball Red", "Basketball Blue", "Basketball Gold", "Custom Ball", "Racing Ball", "Handball", "Royale Ball"
	};

	// The screenshot of each ball in GameManager.ballScreens: one a ball.
	public static int[] ballScreens = Identity(59);

	// The ball and stadium a hosted room of each sport filter starts with (filters 0..13).
	public static int[] defBallsForFilter = { 0, 0, 50, 18, 0, 0, 0, 56, 0, 0, 57, 58, 0, 0 };
	public static int[] defStadiumsForFilter = { 70, 70, 69, 77, 75, 81, 37, 49, 83, 70, 84, 85, 70, 70 };

	static int[] Identity(int n)
	{
		int[] a = new int[n];
		for (int i = 0; i < n; i++)
			a[i] = i;
		return a;
	}
}
