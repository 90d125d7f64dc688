using System;

namespace SocialTypes
{
	/// <summary>
	/// Describes bill.
	/// </summary>
	public struct Bill
	{
		/// <summary>
		/// Free games count.
		/// </summary>
		public int freeGames;
		
		/// <summary>
		/// How much user has paied.
		/// </summary>
		public int pay;
		
		/// <summary>
		/// Bill state (-1 payment is pending, 1 done or yet not payed).
		/// </summary>
		public int state;
		
		/// <summary>
		/// Date when user paied.
		/// </summary>
		public DateTime date;
		
	};
}
