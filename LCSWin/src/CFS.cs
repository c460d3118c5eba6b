/*
 * Declares a two-member enumeration numbered from one, not zero.
 */
namespace LCSWin
{
	public enum CFS
	{
		ZCS=1,
		/// <summary>
		/// Takes the next value after ZCS, so it equals 2.
		/// </summary>
		XCS
	}
}
