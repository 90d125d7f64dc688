namespace SocialTypes
{
	/// <summary>
	/// Describes achievement status.
	/// </summary>
	public struct Achievement
	{
		/// <summary>
		/// Achievement id.
		/// </summary>
		public int id;
		
		/// <summary>
		/// Achievement value.
		/// </summary>
		public int val;
		
	};
}
