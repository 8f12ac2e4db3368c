/*
 * Holds one cargo acceptance policy: a description, an early-arrival choice, three conditions, an
 * empty restriction and a sending-out rate with its type, all stored as attributes of a single XML
 * element. LoadFromXML and the ref SaveToXML read and write the same attribute names, and each
 * hands the node to the base class first. The parameterless SaveToXML wraps the ref overload in a
 * new document and returns its text. The entry type is kept only in memory and is neither saved
 * nor loaded. It still drives GetDescription, ToString and the sort order, so "None" and
 * "Create..." placeholder items can sit in the same sorted list as real policies.
 */
using System.Windows.Forms;
using System.Xml;
using System;
using System.Diagnostics;

namespace DeliveryScheduleCtrl
{
    public class CargoAcceptancePolicy : TaggedObject, IComparable
    {
        #region Description Constants
        /// <summary>
        /// Element names for the collection and for one policy; the parameterless SaveToXML names
        /// its root element with the single-policy name.
        /// </summary>
        public const string DESCDATA_CARGOACCEPTANCEPOLICYCOLLECTION = "CargoAcceptancePolicyCollection";
        public const string DESCDATA_CARGOACCEPTANCEPOLICY = "CargoAcceptancePolicy";

        /// <summary>
        /// Attribute names; LoadFromXML and SaveToXML must use the same constant for each field, or
        /// a saved value will not load back.
        /// </summary>
        public const string DESCDATA_CARGOACCEPTANCEPOLICY_EARLYARRIVALTYPE = "EarlyArrivalType";
        public const string DESCDATA_CARGOACCEPTANCEPOLICY_DESCRIPTION = "Description";
        public const string DESCDATA_CARGOACCEPTANCEPOLICY_CONDITION1 = "Condition1";
        public const string DESCDATA_CARGOACCEPTANCEPOLICY_CONDITION2 = "Condition2";
        public const string DESCDATA_CARGOACCEPTANCEPOLICY_EMPTYRESTRICTION = "EmptyRestriction";
        public const string DESCDATA_CARGOACCEPTANCEPOLICY_SENDINGOUTRATETYPE = "SendingOutRateType";
        public const string DESCDATA_CARGOACCEPTANCEPOLICY_SENDINGOUTRATE = "SendingOutRate";
        public const string DESCDATA_CARGOACCEPTANCEPOLICY_CONDITION3 = "Condition3";
        #endregion

        public enum EarlyArrivalType
        {
            eWait = 0,
            eAccept = 1,
        };
        public enum EntryType
        {
            eCargoAcceptancePolicy = 0,			// Normal Entry
            eNoneEntry = 1,			// None Entry
            eCreateEntry = 2		// Create Entry dialog
        };
        public enum SendingOutRateType
        {
            eOfCustomerTank = 0,				// 荷送出率 - を使用する *****
            eManualDefinition = 1				// 出荷速度 - を使用する *****
        };
        /// <summary>
        /// No constructor sets these, so a new object starts at each enum's 0 member: a normal
        /// eCargoAcceptancePolicy entry, eWait and eOfCustomerTank.
        /// </summary>
        protected CargoAcceptancePolicy.EntryType m_entryType;
        protected CargoAcceptancePolicy.EarlyArrivalType m_earlyArrivalType;
        protected CargoAcceptancePolicy.SendingOutRateType m_sendingOutRateType;

        // constructor
        public CargoAcceptancePolicy()
        {
            // Fills fields of the base class, and each new policy gets its own newly generated
            // GUID string as its item id.
            m_strDyncreate = "CCargoAcceptancePolicy";
            m_strItemGuid = System.Guid.NewGuid().ToString();
            m_strStockObject = "0";
        }

        // Properties
        public CargoAcceptancePolicy.EntryType EntryTypeProp
        {
            get { return m_entryType; }
            set { m_entryType = value; }
        }
        public string Description
        {
            get { return GetDescription(); }
            set { SetDescription(value); }
        }
        public CargoAcceptancePolicy.EarlyArrivalType EarlyArrivalTypeProp
        {
            get { return m_earlyArrivalType; }
            set { m_earlyArrivalType = value; }
        }
        public float Condition1 
        {
            get { return m_fCondition1; }
            set { m_fCondition1 = value; }
        }
        public float Condition2
        {
            get { return m_fCondition2; }
            set { m_fCondition2 = value; }
        }
        public float EmptyRestriction
        {
            get { return m_fEmptyRestriction; }
            set { m_fEmptyRestriction = value; }
        }
        public CargoAcceptancePolicy.SendingOutRateType SendingOutRateTypeProp
        {
            get { return m_sendingOutRateType; }
            set { m_sendingOutRateType = value; }
        }
        public float SendingOutRate
        {
            get { return m_fSendingOutRate; }
            set { m_fSendingOutRate = value; }
        }
        public float Condition3
        {
            get { return m_fCondition3; }
            set { m_fCondition3 = value; }
        }

        // Member variables
        protected string m_strDescription = "";

        /// <summary>
        /// Starting values for a new policy; LoadFromXML passes 0, not these values, as the
        /// fallback argument for each number it reads.
        /// </summary>
        protected float m_fCondition1 = 1.0f;
        protected float m_fCondition2 = 2.0f;
        protected float m_fEmptyRestriction = 3.0f;
        protected float m_fSendingOutRate = 4.0f;
        protected float m_fCondition3 = 4.0f;

        // Override functions
        public override string ToString()
        {
            // Returns the same text as Description, so a list of placeholders displays "None" or
            // "Create..." instead of the stored text.
            return this.Description;
        }

        // Member functions
        public string GetDescription()
        {
            // The placeholder entry types override the stored text, but m_strDescription is kept
            // and returns once the type is set back to eCargoAcceptancePolicy.
            if (CargoAcceptancePolicy.EntryType.eNoneEntry == m_entryType) return "None";
            if (CargoAcceptancePolicy.EntryType.eCreateEntry == m_entryType) return "Create...";

            return m_strDescription;
        }
        public void SetDescription(string strDesc)
        {
            // Stores the text whatever the entry type; for None or Create entries the getter keeps
            // hiding it.
            m_strDescription = strDesc;
        }

        public override void LoadFromXML(XmlNode node)
        {
            // One integer buffer is reused for both enum attributes, so each read is cast at once,
            // before the buffer is used again.
            int attributeValue = 0;

            try
            {
                // Base attributes are read first; if that throws, none of this class's attributes
                // are read and the fields keep their earlier values.
                base.LoadFromXML(node);

                XMLUtils.GetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_DESCRIPTION, ref m_strDescription, "");

                XMLUtils.GetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_EARLYARRIVALTYPE, ref attributeValue, (int)CargoAcceptancePolicy.EarlyArrivalType.eWait);
                // The cast takes the integer as SaveToXML wrote it, so a stored "1" gives eAccept.
                m_earlyArrivalType = (CargoAcceptancePolicy.EarlyArrivalType)attributeValue;

                XMLUtils.GetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_CONDITION1, ref m_fCondition1, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_CONDITION2, ref m_fCondition2, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_EMPTYRESTRICTION, ref m_fEmptyRestriction, 0);

                XMLUtils.GetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_SENDINGOUTRATETYPE, ref attributeValue, (int)CargoAcceptancePolicy.SendingOutRateType.eOfCustomerTank);
                m_sendingOutRateType = (CargoAcceptancePolicy.SendingOutRateType)attributeValue;

                XMLUtils.GetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_SENDINGOUTRATE, ref m_fSendingOutRate, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_CONDITION3, ref m_fCondition3, 0);
            }
            catch (Exception exp)
            {
                // The error is shown, not rethrown, so the caller gets no signal and the object
                // keeps whatever fields were read before the failing step.
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, DeliveryScheduleCtrl.ProductName);
            }
        }
        /// <summary>
        /// Writes m_strDescription rather than Description, so a placeholder entry saves its stored
        /// text, not "None" or "Create...", and the entry type is not written at all.
        /// </summary>
        public override void SaveToXML(ref XmlNode node)
        {
            try
            {
                // call
                base.SaveToXML(ref node);

                // save attributes
                XMLUtils.SetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_DESCRIPTION, m_strDescription);

                // Enums are written as their integer values, for example eWait as 0, matching the
                // int reads in LoadFromXML.
                XMLUtils.SetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_EARLYARRIVALTYPE, (int)m_earlyArrivalType);
                XMLUtils.SetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_CONDITION1, m_fCondition1);
                XMLUtils.SetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_CONDITION2, m_fCondition2);
                XMLUtils.SetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_EMPTYRESTRICTION, m_fEmptyRestriction);

                XMLUtils.SetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_SENDINGOUTRATETYPE, (int)m_sendingOutRateType);
                XMLUtils.SetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_SENDINGOUTRATE, m_fSendingOutRate);
                XMLUtils.SetAttributeValue(node, DESCDATA_CARGOACCEPTANCEPOLICY_CONDITION3, m_fCondition3);
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, DeliveryScheduleCtrl.ProductName);
            }
        }
        public string SaveToXML()
        {
            // Stays empty if building the document throws, so "" is the result on error.
            string retString = "";

            // structure
            // <?xml version="1.0"?>
            // <CargoAcceptancePolicy
            //     Description="変更評価TIP"
            //     EarlyArrivalType="1"
            //     Condition1="1"
            //     Condition2="2"
            //     EmptyRestriction="3"
            //     SendingOutRateType="1"
            //     SendingOutRate="4"
            //     Condition3="4" />

            XmlNode rootnode = null;

            try
            {

                // create
                XmlDocument retdoc = new XmlDocument();
                XmlNamespaceManager manager = new XmlNamespaceManager(retdoc.NameTable);

                // append Declaration
                XmlDeclaration xmldecl = retdoc.CreateXmlDeclaration("1.0", null, null);
                // The declaration is appended before the root element so that it comes first in
                // the output text.
                retdoc.AppendChild(xmldecl);

                // rootnode = Stuff
                rootnode = retdoc.CreateElement(DESCDATA_CARGOACCEPTANCEPOLICY);

                // Load in stuffing strings 
                SaveToXML(ref rootnode);

                // append
                retdoc.AppendChild(rootnode);

                // get string
                retString = XMLUtils.GetXMLFromDocument(retdoc, false, false);
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, DeliveryScheduleCtrl.ProductName);
            }

            return (retString);
        }

        // implements IComparable
        int IComparable.CompareTo(object obj)
        {
            // "as" yields null for another type and for a null argument, and both reach the
            // ArgumentException below.
            CargoAcceptancePolicy objOther = obj as CargoAcceptancePolicy;
            if (objOther != null)
            {
                // Two None entries or two Create entries are equal; None sorts before everything,
                // then Create, then normal entries by Description. For example, Create compared
                // with None passes the first two tests and returns 1 at the next, so None stays
                // ahead.
                if (this.EntryTypeProp == objOther.EntryTypeProp && this.EntryTypeProp != CargoAcceptancePolicy.EntryType.eCargoAcceptancePolicy) return 0;
                if (this.EntryTypeProp == CargoAcceptancePolicy.EntryType.eNoneEntry) return -1;
                if (objOther.EntryTypeProp == CargoAcceptancePolicy.EntryType.eNoneEntry) return 1;

                if (this.EntryTypeProp == CargoAcceptancePolicy.EntryType.eCreateEntry) return -1;
                if (objOther.EntryTypeProp == CargoAcceptancePolicy.EntryType.eCreateEntry) return 1;

                // Only two normal entries reach here, and string.CompareTo orders them by the
                // current culture's rules.
                return (this.Description.CompareTo(objOther.Description));
            }
            else
            {
                throw new ArgumentException("CARGOACCEPTANCEPOLICY.IComparable.CompareTo Object is not a CARGOACCEPTANCEPOLICY");
            }
        }
    }
}
