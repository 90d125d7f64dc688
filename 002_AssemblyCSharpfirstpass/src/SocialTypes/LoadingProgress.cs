namespace SocialTypes
{
	/// <summary>
	/// Describes loading progress.
	/// </summary>
	internal struct LoadingProgress
	{
		/// <summary>
		/// Has FB logged in (opened session).
		/// </summary>
		public bool fbLogin;
		
		/// <summary>
		/// Is FB logging in (session is not opened, but login in progress).
		/// </summary>
		public bool fbLogining;
		
		/// <summary>
		/// Has FB GOT users data.
		/// </summary>
		public bool fbUserDataGet;
		
		/// <summary>
		/// Has FB SENT our user's score data.
		/// </summary>
		public bool fbUserDataSend;
		
		/// <summary>
		/// Has FB received users friends.
		/// </summary>
		public bool fbFriendsGet;
		
		/// <summary>
		/// These VK flags mirror the fb flags above: logged in, logging in, user data got, score
		/// data sent, and friends received.
		/// </summary>
		public bool vkLogin;
		
		public bool vkLogining;
		
		public bool vkUserDataGet;
		
		public bool vkUserDataSend;
		
		public bool vkFriendsGet;
		
		/// <summary>
		/// Has user data gotten (not specific to social network).
		/// </summary>
		public bool UserDataGet;
		
		public bool NeedCallBack;
		
		public bool Error;
		
	};
}
