namespace SocialTypes
{
	/// <summary>
	/// Describes session
	/// </summary>
	public struct Session
	{
		/// <summary>
		/// Unique session ID number.
		/// </summary>
		public ulong sessionId;
		
		/// <summary>
		/// State.
		/// </summary>
		public int state;
		
		/// <summary>
		/// Timestamp.
		/// </summary>
		public int stamp;
		
		/// <summary>
		/// Boolean, check whether ot not session exists on server (not client)
		/// </summary>
		public bool hasOnServer;
		
	}
}
