// Stand-in for the SuperPro dongle client library: the dongle is outside hardware that is not
// attached here, so every search answers that no unit was found. It never reports a dongle.
namespace SuperProDongle
{
	public static class DongleClient
	{
		public const int kSuccess = 0;
		public const int kUnitNotFound = 1;

		/// <summary>
		/// Searches for a dongle over the given protocols and servers; on success gives its
		/// serial number. Here: no unit found.
		/// </summary>
		public static int FindUnit(int nProtocolFlags, int nServerFlags, out int nSerialNumber)
		{
			nSerialNumber = -1;
			return kUnitNotFound;
		}
	}
}
