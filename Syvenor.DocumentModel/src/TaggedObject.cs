/*
 * Base for document objects that carry a numeric tag, a dyncreate string, a stock flag and a GUID
 * string, and that carry these through XML attributes. The constructor gives each object a fresh
 * GUID and a stock value of "0". LoadFromXML then overwrites all four values from the element and,
 * when a static tag map has been supplied, registers the object under its tag. Subclasses build
 * their own element and call SaveToXML(ref) to add the shared attributes, and SaveToXMLString
 * serializes whatever the subclass's SaveToXML returns.
 */
using System.Xml.Linq;
using CreateXMLPrimitives;
using System.IO;
using Extensions;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Syvenor.DocumentModel.Interfaces;
using Caliburn.Micro;

namespace Syvenor.DocumentModel {  
  /// <summary>
  /// An Information Content (IC) object
  /// </summary>
  public abstract class TaggedObject : NotifyDataErrorInfoModelBase, ITaggedObject {

    public IDocumentModel Document { get; set; }

    public const string DESCDATA_TAGGEDOBJECT_DYNCREATE = "_DYNCREATE";
    public const string DESCDATA_TAGGEDOBJECT_DOCTAG = "DocTag";
    public const string DESCDATA_TAGGEDOBJECT_ISSTOCKOBJECT = "IsStockObject";
    public const string DESCDATA_TAGGEDOBJECT_ITEMGUID = "ItemGUID";
    
    /// <summary>
    /// Id and ModelID are aliases of Tag; setting Id goes through the Tag setter and its
    /// notification.
    /// </summary>
    public int Id { get { return Tag; } set { Tag = value; } }
    /// <summary>
    /// The tag property of the object
    /// </summary>
    protected int _tag;
    public int Tag {
      get { return _tag; }
      set {
        // Notification is raised only on a real change, so assigning the same value raises
        // nothing; the other setters here follow the same rule.
        if (value != Tag) {
          _tag = value;
          NotifyOfPropertyChange(()=>Tag);
        }
      }
    }

    public int ModelID { get { return Tag; } }

    /// <summary>
    /// The DYNCREATE attribute of the object
    /// </summary>
    protected string _strDyncreate = "";
    public string Dyncreate {
      get { return _strDyncreate; }
      set {
        if (value != Dyncreate) {
          _strDyncreate = value;
          NotifyOfPropertyChange(()=>Dyncreate);
        }
      }
    }

    /// <summary>
    /// True if the IC object is used stock in an exercise
    /// </summary>
    protected string _strStockObject = "";
    public string StockObject {
      get { return _strStockObject; }
      set {
        if (value != StockObject) {
          _strStockObject = value;
          NotifyOfPropertyChange(()=>StockObject);
        }
      }
    }

    /// <summary>
    /// A unique id for this item
    /// </summary>
    protected string _strItemGuid = "";
    public string ItemGuid {
      get { return _strItemGuid; }
      set {
        if (value != ItemGuid) {
          _strItemGuid = value;
          NotifyOfPropertyChange(()=>ItemGuid);
        }
      }
    }

    private bool _bIsTheBaseDefaultValue;
    public bool IsTheBaseDefaultValue {
      get { return _bIsTheBaseDefaultValue; }
      set {
        if (value != _bIsTheBaseDefaultValue) {
          _bIsTheBaseDefaultValue = value;
          NotifyOfPropertyChange(()=>IsTheBaseDefaultValue);
        }
      }
    }

    /// <summary>
    /// Static and shared by every TaggedObject. It stays null until a caller assigns it, and
    /// registration during load is skipped while it is null.
    /// </summary>
    public static Dictionary<int,TaggedObject> TagToItemDictionary { get; set; }
    
    public TaggedObject(IDocumentModel doc) {
      Document = doc;
      // Writes the fields directly, so no change notifications fire during construction.
      _strItemGuid = System.Guid.NewGuid().ToString();
      _strStockObject = "0";
    }

    public virtual void LoadFromXML(XElement xmlElement) {
      Dyncreate = xmlElement.GetAttributeStringValue(DESCDATA_TAGGEDOBJECT_DYNCREATE, true);
      Tag = xmlElement.GetAttributeIntValue(DESCDATA_TAGGEDOBJECT_DOCTAG, 0);
      StockObject = xmlElement.GetAttributeStringValue(DESCDATA_TAGGEDOBJECT_ISSTOCKOBJECT, true);
      ItemGuid = xmlElement.GetAttributeStringValue(DESCDATA_TAGGEDOBJECT_ITEMGUID, true);

      // Dictionary.Add throws when the key already exists, so loading two objects with the same
      // non-null tag into one map fails.
      if (Tag != DocumentModel.kNULLTAG && TagToItemDictionary != null) {
        TagToItemDictionary.Add(Tag,this);
      }
    }

    public virtual XElement SaveToXML() {
      // Concrete classes override this, and SaveToXMLString depends on that override.
      throw new System.NotImplementedException("Implement in non-abstract base class");
    }

    public virtual void SaveToXML(ref XElement xmlElement) {
      xmlElement.Add(new XAttribute(DESCDATA_TAGGEDOBJECT_DYNCREATE,Dyncreate));
      xmlElement.Add(new XAttribute(DESCDATA_TAGGEDOBJECT_DOCTAG, Tag));
      xmlElement.Add(new XAttribute(DESCDATA_TAGGEDOBJECT_ISSTOCKOBJECT, StockObject));
      xmlElement.Add(new XAttribute(DESCDATA_TAGGEDOBJECT_ITEMGUID, ItemGuid));
    }

    public string SaveToXMLString() {
      string result = "";
      XElement xml = SaveToXML();
      using (StringWriter writer = new StringWriter()) {
        // SaveOptions.None keeps indentation in the produced text.
        xml.Save(writer, SaveOptions.None);
        result = writer.ToString();
      }
      return result;
    }
  }
}
