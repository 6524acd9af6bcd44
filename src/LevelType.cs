/// <summary>
/// Six level kinds; Program reads the saved City best distance by City.
/// </summary>
public enum LevelType {
	City,
	Halloween,
	Winter,
	Train,
	Asteroids,
	None
}
