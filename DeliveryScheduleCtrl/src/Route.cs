using System;
using System.Xml;

namespace DeliveryScheduleCtrl {
    /// <summary>
    /// Summary description for Route.
    /// </summary>
    public class Route : HierObject {
        public const string DESCDATA_JOURNEYS = "Journeys";
        public const string DESCDATA_JOURNEY = "BulkTransportJourney";

        public Route() {
        }

        public override void LoadFromXML(XmlNode node) {
            try {
                base.LoadFromXML(node);
            } catch (Exception e) {
#if TRACE
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
#endif
                System.Windows.Forms.MessageBox.Show(e.Message, DeliveryScheduleCtrl.ProductName);
            }
        }

        public override void SaveToXML(ref XmlNode node) {
            try {
                base.SaveToXML(ref node);
            } catch (Exception e) {
#if TRACE
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);

#endif
                System.Windows.Forms.MessageBox.Show(e.Message, DeliveryScheduleCtrl.ProductName);
            }
        }
    }
}
