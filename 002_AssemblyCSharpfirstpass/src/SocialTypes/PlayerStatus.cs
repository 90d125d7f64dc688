namespace SocialTypes
{
	/// <summary>
	/// Determines player status. 
	/// </summary>
	public enum PlayerStatus
	{
		/// <summary>
		/// Player is offline.
		/// </summary>
		Offline = 0,
		
		/// <summary>
		/// Player is online and is not in game.
		/// </summary>
		Online = 1,
		
		/// <summary>
		/// Player is in game.
		/// </summary>
		InGame = 2,
		
		/// <summary>
		/// Player is in queue (waiting for other player to join his game).
		/// </summary>
		InQueue = 3,
	}
}
