namespace SocialTypes
{
	/// <summary>
	/// Describes occured errors.
	/// </summary>
	public enum CatchedErrors
	{
		/// <summary>
		/// No errors.
		/// </summary>
		None = 0,
		
		/// <summary>
		/// Error while parcing query.
		/// </summary>
		ParceError 			= 1,
		/// <summary>
		/// Error while sending query to server.
		/// </summary>
		NetworkError		= 2,
		/// <summary>
		/// Error while requesting of permissions.
		/// </summary>
		PermissionError		= 3,
		/// <summary>
		/// Some of operation was canceled by user.
		/// </summary>
		Cancel				= 4,
		/// <summary>
		/// Error while Social.NET Login (VK).
		/// </summary>
		VKLoginError		= 5,
		/// <summary>
		/// Error while Social.NET Login (FB).
		/// </summary>
		FBLoginError		= 6,
		/// <summary>
		/// Error while receiving friends of authorized user.
		/// </summary>
		GetFriendsError		= 7,
		/// <summary>
		/// Error while receiving user(s) data.
		/// </summary>
		GetUserInfoError	= 8,
		/// <summary>
		/// Duplication of received profile (VK only).
		/// </summary>
		Duplication			= 9,
		/// <summary>
		/// Unknown error.
		/// </summary>
		UnknownError		= 10,
		
	};
}
