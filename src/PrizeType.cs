/// <summary>
/// Four prize kinds, numbered from zero in the order declared.
/// </summary>
public enum PrizeType {
	Energy,
	Coins,
	Character,
	Puzzle
}
