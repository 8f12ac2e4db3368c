/*
 * Stores a project's descriptive text fields (title, notes, originator, job number, contact,
 * client, checker and approver) and round-trips them through one ProjectDetails XML element that
 * has one attribute per field. LoadProjectDetails finds that element anywhere in a document and
 * builds the object from it, with the constructor passing the work to LoadFromXML. SaveToXML
 * writes all eight attributes back. Every setter raises a property-change notification through
 * Caliburn.Micro's PropertyChangedBase, so bound views refresh, including during loading.
 */
using Syvenor.DocumentModel.Interfaces;
using Caliburn.Micro;
using System.Linq;
using System.Xml.Linq;
using Extensions;

namespace Syvenor.DocumentModel
{
    public class ProjectDetails : PropertyChangedBase, IProjectDetails
    {
        public const string kstrElement = "ProjectDetails";
        public const string kstrAttributeProjectTitle = "Title";
        public const string kstrAttributeNotes = "Notes";
        public const string kstrAttributeOriginator = "Originator";
        public const string kstrAttributeJobNumber = "JobNumber";
        public const string kstrAttributeContact = "Contact";
        public const string kstrAttributeClient = "Client";
        public const string kstrAttributeCheckedBy = "CheckedBy";
        public const string kstrAttributeApprovedBy = "ApprovedBy";


        /// <summary>
        /// Fields start as empty strings, so an object built without XML can still be saved, with
        /// empty attributes.
        /// </summary>
        private string _strProjectTitle = "";
        private string _strNotes = "";
        private string _strOriginator = "";
        private string _strJobNumber = "";
        private string _strContact = "";
        private string _strClient = "";
        private string _strCheckedBy = "";
        private string _strApprovedBy = "";

        /// <summary>
        /// The doc argument is neither stored nor used. A null element skips loading and leaves
        /// every field empty.
        /// </summary>
        public ProjectDetails(IDocumentModel doc, XElement xmlElement)
        {
            if (xmlElement != null)
            {
                this.LoadFromXML(xmlElement);
            }
        }

        public string ProjectTitle
        {
            get
            {
                return this._strProjectTitle;
            }
            set
            {
                this._strProjectTitle = value;
                NotifyOfPropertyChange(() => this.ProjectTitle);
            }
        }

        public string Notes
        {
            get
            {
                return this._strNotes;
            }
            set
            {
                this._strNotes = value;
                NotifyOfPropertyChange(() => this.Notes);
            }
        }

        public string Originator
        {
            get
            {
                return this._strOriginator;
            }
            set
            {
                this._strOriginator = value;
                NotifyOfPropertyChange(() => this.Originator);
            }
        }

        public string JobNumber
        {
            get
            {
                return this._strJobNumber;
            }
            set
            {
                this._strJobNumber = value;
                NotifyOfPropertyChange(() => this.JobNumber);
            }
        }

        public string Contact
        {
            get
            {
                return this._strContact;
            }
            set
            {
                this._strContact = value;
                NotifyOfPropertyChange(() => this.Contact);
            }
        }

        public string Client
        {
            get
            {
                return this._strClient;
            }
            set
            {
                this._strClient = value;
                NotifyOfPropertyChange(() => this.Client);
            }
        }

        public string CheckedBy
        {
            get
            {
                return this._strCheckedBy;
            }
            set
            {
                this._strCheckedBy = value;
                NotifyOfPropertyChange(() => this.CheckedBy);
            }
        }

        public string ApprovedBy
        {
            get
            {
                return this._strApprovedBy;
            }
            set
            {
                this._strApprovedBy = value;
                NotifyOfPropertyChange(() => this.ApprovedBy);
            }
        }

        public void LoadFromXML(XElement xmlElement)
        {
            // Fields are reassigned one at a time, so listeners receive eight separate change
            // notifications for a single load.
            this.ProjectTitle = xmlElement.GetAttributeStringValue(ProjectDetails.kstrAttributeProjectTitle, true);
            this.Notes = xmlElement.GetAttributeStringValue(ProjectDetails.kstrAttributeNotes, true);
            this.Originator = xmlElement.GetAttributeStringValue(ProjectDetails.kstrAttributeOriginator, true);
            this.JobNumber = xmlElement.GetAttributeStringValue(ProjectDetails.kstrAttributeJobNumber, true);
            this.Contact = xmlElement.GetAttributeStringValue(ProjectDetails.kstrAttributeContact, true);
            this.Client = xmlElement.GetAttributeStringValue(ProjectDetails.kstrAttributeClient, true);
            this.CheckedBy = xmlElement.GetAttributeStringValue(ProjectDetails.kstrAttributeCheckedBy, true);
            this.ApprovedBy = xmlElement.GetAttributeStringValue(ProjectDetails.kstrAttributeApprovedBy, true);
        }

        public XElement SaveToXML()
        {
            // Every attribute is written even when its value is empty, so the saved element always
            // carries all eight names.
            var xmlElement = new XElement(ProjectDetails.kstrElement);

            // XAttribute throws ArgumentNullException for a null value, so each property must be
            // non-null when saving.
            xmlElement.Add(new XAttribute(ProjectDetails.kstrAttributeProjectTitle, this.ProjectTitle));
            xmlElement.Add(new XAttribute(ProjectDetails.kstrAttributeNotes, this.Notes));
            xmlElement.Add(new XAttribute(ProjectDetails.kstrAttributeOriginator, this.Originator));
            xmlElement.Add(new XAttribute(ProjectDetails.kstrAttributeJobNumber, this.JobNumber));
            xmlElement.Add(new XAttribute(ProjectDetails.kstrAttributeContact, this.Contact));
            xmlElement.Add(new XAttribute(ProjectDetails.kstrAttributeClient, this.Client));
            xmlElement.Add(new XAttribute(ProjectDetails.kstrAttributeCheckedBy, this.CheckedBy));
            xmlElement.Add(new XAttribute(ProjectDetails.kstrAttributeApprovedBy, this.ApprovedBy));

            return xmlElement;
        }

        /// <summary>
        /// Takes the concrete DocumentModel rather than the interface. Descendants searches the
        /// whole tree, and the first match in document order is used.
        /// </summary>
        public static IProjectDetails LoadProjectDetails(DocumentModel documentModel, XElement xmlDocument)
        {
            IProjectDetails projectDetails = null;
            var xmlProperties = xmlDocument.Descendants(ProjectDetails.kstrElement).FirstOrDefault();
            if (xmlProperties != null)
            {
                projectDetails = new ProjectDetails(documentModel, xmlProperties);
            }

            // Returns null rather than an empty object when the document has no ProjectDetails
            // element, so callers must check the result.
            return projectDetails;
        }
    }
}
