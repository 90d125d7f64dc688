namespace SocialTypes
{
	/// <summary>
	/// Delegate for OnError.
	/// </summary>
	public delegate void ErrorReceiver	(CatchedErrors Error);
}
