namespace SelveRio
{
	/// <summary>
	/// Language codes that have string tables under Localization.
	/// </summary>
	public enum CurrentLangs
	{
		en,
		ru
	}
}
