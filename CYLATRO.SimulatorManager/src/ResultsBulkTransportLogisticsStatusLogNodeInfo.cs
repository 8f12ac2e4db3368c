/*
 * Holds a bulk-transport tag, a short ship id and a ship name as plain get/set properties over
 * protected fields; the tag starts at 0 and the name at an empty string.
 */
using System.Data.SqlClient;
using Syvenor.Core;
using Syvenor.Core.Expressions;
using Syvenor.Core.Interfaces;
using Syvenor.Jemnet;


namespace CYLATRO.SimulatorManager
{
    public class ResultsBulkTransportLogisticsStatusLogNodeInfo
    {
        protected int nTagBT = 0;
        protected short nShipId;
        protected string strShipName = "";
        public int BTTag { get { return nTagBT; } set { nTagBT = value; } }
        public short ShipId { get { return nShipId; } set { nShipId = value; } }
        public string ShipName { get { return strShipName; } set { strShipName = value; } }
    }
}
