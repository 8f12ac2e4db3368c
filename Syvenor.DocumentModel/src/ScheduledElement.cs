/*
 * Reads and writes scheduled-element records held in the document's XML. LoadScheduledElements
 * finds the first ScheduledElements container anywhere in the tree and builds one ScheduledElement
 * for each ScheduledElement node under it. Each constructor calls LoadFromXML, which lets the base
 * class read its attributes before Category and the Activity attribute (held as RoutineNumber) are
 * read. SaveScheduledElements does the reverse, wrapping each item's SaveToXML output in a new
 * container. Because the property setters raise change notifications, loading an element fires
 * them too.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Linq;
using CreateXMLPrimitives;
using Extensions;
using Syvenor.DocumentModel.Interfaces;
using Syvenor.DocumentModel.Extensions;
using DocumentModelPCL.Services;

namespace Syvenor.DocumentModel {
  public class ScheduledElement : HierObject, IScheduledElement {
    public ScheduledElement(IDocumentModel doc, XElement xmlElement) : base(doc) {
      LoadFromXML(xmlElement);
    }


    #region Properties
    public const string kstrElementScheduledElements = "ScheduledElements";
    public const string kstrElementScheduledElement = "ScheduledElement";
    /// <summary>
    /// The XML attribute is named Activity while the property is RoutineNumber; load and save both
    /// go through this constant, so changing it changes the file format.
    /// </summary>
    public const string kstrAttributeRoutineNumber = "Activity";
    public const string kstrAttributeCategory = "Category";

    private string _strCategory = "";
    public string Category {
      get { return _strCategory; }
      set {
        _strCategory = value;
        NotifyOfPropertyChange(()=>Category);
      }
    }
    private string _strRoutineNumber = "";
    public string RoutineNumber {
      get { return _strRoutineNumber; }
      set {
        _strRoutineNumber = value;
        NotifyOfPropertyChange(()=>RoutineNumber);
      }
    }
    #endregion

    #region Static methods
    /// <summary>
    /// Loads the scheduled elements from the XML
    /// </summary>
    public static ObservableCollection<IScheduledElement> LoadScheduledElements(IDocumentModel doc, XElement xmlDocument) {
      ObservableCollection<IScheduledElement> list = new ObservableCollection<IScheduledElement>();
      // Descendants searches every depth, so the container need not be a direct child; if none
      // exists, the method returns an empty collection rather than null.
      XElement elementScheduledElements = xmlDocument.Descendants(kstrElementScheduledElements).FirstOrDefault();
      if (elementScheduledElements != null)
        elementScheduledElements.Descendants(kstrElementScheduledElement)
          .Select((XElement e) => new ScheduledElement(doc, e))
          .Apply(i => list.Add(i));      
      return list;
    }

    public static XElement SaveScheduledElements(ObservableCollection<IScheduledElement> elements) {
      XElement result = new XElement(kstrElementScheduledElements);
      foreach (var item in elements)
        result.Add(item.SaveToXML());
      return result;
    }
    #endregion

    #region Load and Save Methods
    public override void LoadFromXML(XElement xmlElement) {
      base.LoadFromXML(xmlElement);
      // RoutineNumber is optional; when absent it keeps its default empty string after a load.
      Category = xmlElement.GetAttributeStringValue(kstrAttributeCategory,true);
      RoutineNumber = xmlElement.GetAttributeStringValue(kstrAttributeRoutineNumber,false) ?? "";
    }

    public override XElement SaveToXML() {
      XElement xmlElement = new XElement(kstrElementScheduledElement);
      // The base attributes go on first, then Category and RoutineNumber; a round trip through
      // LoadFromXML restores them all.
      base.SaveToXML(ref xmlElement);
      xmlElement.Add(new XAttribute(kstrAttributeCategory, Category));
      // A null RoutineNumber is written as an empty attribute, so the Activity attribute is always
      // present in saved output.
      xmlElement.Add(new XAttribute(kstrAttributeRoutineNumber, RoutineNumber ?? ""));
      return xmlElement;
    }
    #endregion    
  }
}
