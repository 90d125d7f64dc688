namespace SocialTypes
{
	/// <summary>
	/// Represents game result.
	/// </summary>
	public enum GameResult
	{
		/// <summary>
		/// Draw score.
		/// </summary>
		Draw			= 0,
		/// <summary>
		/// Win first player (yes, player who called ReportResult()).
		/// </summary>
		FirstPlayerWin	= 1,
		/// <summary>
		/// Win second player.
		/// </summary>
		SecondPlayerWin	= 2,
		
	};
}
