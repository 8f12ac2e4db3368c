using SuperProDongle;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// The licence check: a simulation runs only with the dongle present.
	/// </summary>
	public static class DongleChecker
	{
		/// <summary>
		/// Finds the dongle on this machine or a dongle server; false (number -1) when there is none.
		/// </summary>
		public static bool GetDongleNumber(out int nDongleNumber)
		{
			int nProtocols = (int)(PROTOCOL_FLAG.NSPRO_TCP_PROTOCOL | PROTOCOL_FLAG.NSPRO_IPX_PROTOCOL | PROTOCOL_FLAG.NSPRO_NETBEUI_PROTOCOL | PROTOCOL_FLAG.NSPRO_SAP_PROTOCOL);
			if (DongleClient.FindUnit(nProtocols, (int)ENUM_SERVER_FLAG.NSPRO_RET_ON_FIRST_AVAILABLE, out nDongleNumber) != DongleClient.kSuccess)
			{
				nDongleNumber = -1;
				return false;
			}
			return true;
		}
	}
}
