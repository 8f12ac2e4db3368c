/*
 * Reads and writes branch hierarchy nodes as XML. LoadBranches takes the first Branches element
 * found anywhere in the document and builds a Branch for each Branch element beneath it.
 * SaveBranches writes the list back under a new Branches container by calling SaveToXML on each
 * item. The node's own content is read and written by HierObject.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Syvenor.DocumentModel.Interfaces;
using Extensions;
using System.Collections.ObjectModel;
using Syvenor.DocumentModel.Extensions;

namespace Syvenor.DocumentModel
{
    /// <summary>
    /// A hierarchy node that appears in the hierarchy tree only while it has children.
    /// </summary>
    public class Branch : HierObject, IBranch
    {
        public override System.Boolean ShowInHierarchyTree
        {
            get
            {
                // A null child collection counts the same as an empty one, so the branch stays
                // hidden.
                return (this.ChildCollection != null && this.ChildCollection.Count > 0);
            }
        }

        public Branch(IDocumentModel doc)
            :
            base(doc)
        {
        }

        public Branch(IDocumentModel doc, XElement xmlElement)
            :
            base(doc)
        {
            LoadFromXML(xmlElement);
        }
        
        #region Public Static Methods
        public const string DESCDATA_ELEMENTBRANCHES= "Branches";
        public const string DESCDATA_ELEMENTBRANCH = "Branch";

        public static ObservableCollection<IBranch> LoadBranches(IDocumentModel doc, XElement xmlDocument)
        {
            ObservableCollection<IBranch> list = new ObservableCollection<IBranch>();

            // If there is no Branches element, an empty list is returned rather than null.
            XElement xmlList = xmlDocument.Descendants(DESCDATA_ELEMENTBRANCHES).FirstOrDefault();
            if (xmlList != null)
                xmlList.Descendants(DESCDATA_ELEMENTBRANCH).Select(e=>new Branch(doc, e)).Apply(i=>list.Add(i));
            return list;
        }
        public static XElement SaveBranches(ObservableCollection<IBranch> branches)
        {
            XElement eContainer = new XElement(DESCDATA_ELEMENTBRANCHES);
            foreach (IBranch branch in branches)
                eContainer.Add(branch.SaveToXML());
            return eContainer;
        }
        #endregion

        public override void LoadFromXML(XElement xmlElement)
        {
            base.LoadFromXML(xmlElement);
        }

        public override XElement SaveToXML()
        {
            XElement xe = new XElement(DESCDATA_ELEMENTBRANCH);
            // The base class fills the element's content, so the element name is set here before
            // it is passed on.
            base.SaveToXML(ref xe);
            return xe;
        }
    }
}
