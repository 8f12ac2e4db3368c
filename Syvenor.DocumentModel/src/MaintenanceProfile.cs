/*
 * Models a maintenance profile entry that is read from and written to XML. The constructor sets a
 * fixed type tag, a new GUID string and a stock flag, then calls LoadFromXML when an element is
 * given. LoadMaintenanceProfiles builds one profile per matching element. CompareTo places the two
 * sentinel entry kinds ahead of real profiles, which are ordered by Description. SaveToXML writes
 * only the attributes handled by the base class.
 */
using System;
using System.ComponentModel;
using System.Linq;


using System.Xml.Linq;
using System.Collections.ObjectModel;

using Syvenor.DocumentModel.Interfaces;

namespace Syvenor.DocumentModel
{
    public class MaintenanceProfile : HierObject, IComparable, Interfaces.IMaintenanceProfile
    {
        public const string DESCDATA_MAINTENANCEPROFILES = "MaintenanceProfiles";
        public const string DESCDATA_MAINTENANCEPROFILE = "MaintenanceProfile";

        /// <summary>
        /// The constructor never sets _entryType, so every constructed profile starts as
        /// eMaintenanceProfile (the default value). The two sentinel kinds must be assigned through
        /// EntryTypeProp.
        /// </summary>
        public enum EntryType
        {
            eMaintenanceProfile,
            eNoneEntry,
            eCreateEntry
        }
        protected EntryType _entryType;
        public EntryType EntryTypeProp
        {
            get { return this._entryType; }
            set { this._entryType = value; }
        }
        public MaintenanceProfile(IDocumentModel doc, XElement xmlElement)
            : base(doc)
        {
            // These defaults are set before LoadFromXML runs. A new GUID string is generated on
            // every construction, including when xmlElement is null.
            this._strDyncreate = "CMaintenanceProfile";
            this._strItemGuid = Guid.NewGuid().ToString();
            this._strStockObject = "0";


            if (xmlElement != null)
            {
                LoadFromXML(xmlElement);
            }
        }
        /// <summary>
        /// Custom Memberwise Clone
        /// </summary>
        public IMaintenanceProfile ShallowCopy()
        {
            // MemberwiseClone copies field values only, so any reference-type fields are shared
            // between the copy and the original.
            return (IMaintenanceProfile)this.MemberwiseClone();
        }

        public static ObservableCollection<IMaintenanceProfile> LoadMaintenanceProfiles(IDocumentModel doc, XElement xmlDocument)
        {
            ObservableCollection<IMaintenanceProfile> items = new ObservableCollection<IMaintenanceProfile>();
            XElement xProfiles = null;
            // Only the first MaintenanceProfiles container is used, and an empty collection is
            // returned when there is none. Descendants matches profile elements at any depth below
            // that container.
            xProfiles = xmlDocument.Descendants(DESCDATA_MAINTENANCEPROFILES).FirstOrDefault();
            if (xProfiles != null)
            {
                var xMaintenanceProfiles = xProfiles.Descendants(DESCDATA_MAINTENANCEPROFILE).ToList();
                foreach (var xMaintenanceProfile in xMaintenanceProfiles)
                {
                    IMaintenanceProfile mp = new MaintenanceProfile(doc, xMaintenanceProfile);
                    items.Add(mp);
                }
            }
            return (items);
        }

        int IComparable.CompareTo(object obj)
        {
            MaintenanceProfile otherProfile = obj as MaintenanceProfile;
            if (otherProfile == null)
            {
                throw new ArgumentException("MaintenanceProfile.IComparable.CompareTo Object is not a MaintenanceProfile");
            }


            // Sentinel entries are checked before descriptions are compared. If both sides are the
            // same sentinel, the result is 0.
            if (this.EntryTypeProp == EntryType.eNoneEntry)
            {
                // The resulting order is eNoneEntry, then eCreateEntry, then real profiles by
                // Description. For example, [B, create, A, none] sorts to [none, create, A, B].
                return otherProfile.EntryTypeProp == EntryType.eNoneEntry ? 0 : -1;
            }
            if (otherProfile.EntryTypeProp == EntryType.eNoneEntry)
            {
                return 1;
            }
            if (this.EntryTypeProp == EntryType.eCreateEntry)
            {
                return otherProfile.EntryTypeProp == EntryType.eCreateEntry ? 0 : -1;
            }
            if (otherProfile.EntryTypeProp == EntryType.eCreateEntry)
            {
                return 1;
            }


            // Real profiles are compared with string.CompareTo, which is culture-sensitive.
            return this.Description.CompareTo(otherProfile.Description);
        }

        /// <summary>
        /// Holds no data of its own, so only the shared attributes are written.
        /// </summary>
        public override XElement SaveToXML()
        {
            XElement xmlElement = new XElement(DESCDATA_MAINTENANCEPROFILE);
            base.SaveToXML(ref xmlElement);
            return xmlElement;
        }
    }
}
