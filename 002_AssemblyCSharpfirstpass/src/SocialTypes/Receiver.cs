namespace SocialTypes
{
	/// <summary>
	/// Delegate for Init() and SendUserData().
	/// </summary>
	public delegate void Receiver();
}
