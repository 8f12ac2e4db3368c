/*
 * Models a spare part as a resource item with an optional replenishment level, a restock time
 * range and a unit cost, and converts it to and from XML. LoadSpares finds the first Spares
 * container and asks the document factory which concrete type stands for Spare. It then creates
 * one instance per Spare node through a (doc, XElement) constructor, which in turn calls
 * LoadFromXML. SaveToXML writes the base attributes first, then each nullable float only when it
 * has a value, while UnitCost is always written and falls back to kNotSet. ValidateObject adds its
 * own checks on top of the base result.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Extensions;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using CreateXMLPrimitives;
using System.Collections.Generic;
using Syvenor.DocumentModel.Interfaces;
using Syvenor.DocumentModel.Extensions;
using DocumentModelPCL.Services;

namespace Syvenor.DocumentModel {
  public class Spare : ResourceItem, ISpare {

    #region Constants
    public const string DESCDATA_ELEMENTSPARES = "Spares";
    public const string DESCDATA_ELEMENTSPARE = "Spare";
    public const string kstrAttributeReplenishmentLevel = "ReplenishRate";
    public const string kstrAttributeTimeToRestockLow = "ReplenishTimeLow";
    public const string kstrAttributeTimeToRestockHigh = "ReplenishTimeHigh";
    public const string kstrAttributeUnitCost = "UnitCost";
    #endregion

    #region Properties
    private float? _fReplenishmentLevel;
    public float? ReplenishmentLevel {
      get { return _fReplenishmentLevel; }
      set {
        _fReplenishmentLevel = value;
        NotifyOfPropertyChange(()=>ReplenishmentLevel);
      }
    }
    private float? _fTimeToRestockLow;
    public float? TimeToRestockLow {
      get { return _fTimeToRestockLow; }
      set {
        _fTimeToRestockLow = value;
        NotifyOfPropertyChange(()=>TimeToRestockLow);
      }
    }

    private float? _fTimeToRestockHigh;
    public float? TimeToRestockHigh {
      get { return _fTimeToRestockHigh; }
      set {
        _fTimeToRestockHigh = value;
        NotifyOfPropertyChange(()=>TimeToRestockHigh);
      }
    }

    /// <summary>
    /// True only when UnitCost has a value and that value differs from the kNotSet marker.
    /// </summary>
    public bool HasUnitCost {
      get {
        return UnitCost != null && UnitCost != kNotSet && UnitCost != null;
      }
    }
    /// <summary>
    /// Null means no cost is held; LoadFromXML passes kNotSet to the attribute reader together with
    /// the attribute name.
    /// </summary>
    private double? _fUnitCost = null;
    public double? UnitCost {
      get { return _fUnitCost; }
      set {
        _fUnitCost = value;
        NotifyOfPropertyChange(()=>UnitCost);
      }
    }
    #endregion

    public Spare(IDocumentModel doc, XElement xmlElement)
      : base(doc) {
      LoadFromXML(xmlElement);
    }

    #region Static Methods
    /// <summary>
    /// Loads the spares from the XML
    /// </summary>
    public static ObservableCollection<ISpare> LoadSpares(IDocumentModel doc, XElement xmlDocument) {
      ObservableCollection<ISpare> list = new ObservableCollection<ISpare>();
      XElement elementSpares = xmlDocument.Descendants(DESCDATA_ELEMENTSPARES).FirstOrDefault();
      if (elementSpares != null) {
        // Resolving the type through the factory lets a registered subclass be created instead of
        // Spare. That type needs a public constructor taking the document and an XElement, or
        // Activator.CreateInstance throws.
        var typeSpare = doc.Factory.GetFactoryType(typeof(Spare));
        elementSpares.Descendants(DESCDATA_ELEMENTSPARE)
          .Select((XElement e) => (ISpare)Activator.CreateInstance(typeSpare, doc, e))
          .Apply(i => list.Add(i));
      }
      return list;
    }

    public static XElement SaveSpares(ObservableCollection<ISpare> spares) {
      XElement result = new XElement(DESCDATA_ELEMENTSPARES);
      foreach (var item in spares)
        result.Add(item.SaveToXML());
      return result;
    }
    #endregion

    /// <summary>
    /// Loads the element from the XML
    /// </summary>
    public override void LoadFromXML(XElement xmlElement) {
      base.LoadFromXML(xmlElement);
      ReplenishmentLevel = xmlElement.GetAttributeFloatNullableValue(kstrAttributeReplenishmentLevel);
      TimeToRestockLow = xmlElement.GetAttributeFloatNullableValue(kstrAttributeTimeToRestockLow);
      TimeToRestockHigh = xmlElement.GetAttributeFloatNullableValue(kstrAttributeTimeToRestockHigh);
      UnitCost = xmlElement.GetAttributeDoubleNullableWithNoSetValue(kstrAttributeUnitCost, kNotSet);
    }

    public override XElement SaveToXML() {
      XElement xmlElement = new XElement(DESCDATA_ELEMENTSPARE);
      base.SaveToXML(ref xmlElement);
      // Null values are left out entirely rather than written as empty attributes.
      if(ReplenishmentLevel != null)
        xmlElement.Add(new XAttribute(kstrAttributeReplenishmentLevel,ReplenishmentLevel));
      if(TimeToRestockLow != null)
        xmlElement.Add(new XAttribute(kstrAttributeTimeToRestockLow,TimeToRestockLow));
      if(TimeToRestockHigh != null)
        xmlElement.Add(new XAttribute(kstrAttributeTimeToRestockHigh,TimeToRestockHigh));
      // Unlike the float values, the cost attribute is always present; a null cost is stored as
      // the kNotSet marker.
      xmlElement.Add(new XAttribute(kstrAttributeUnitCost,UnitCost == null ? kNotSet : UnitCost.Value));
      return xmlElement;
    }

    protected override bool ValidateObject(ValidationContext validationContext, List<ValidationResult> validationResults,
      bool validateAllProperties) {

      // Each check below appends to validationResults and clears result without returning early.
      // The base verdict is therefore kept, and every failing rule is reported, not only the
      // first.
      bool result = base.ValidateObject(validationContext,validationResults,validateAllProperties);

      // A rule runs when all properties are being validated, or when the single member being
      // validated is one that the rule concerns.
      if (validateAllProperties || validationContext.MemberName == Utils.PropertyName<Spare>(x => x.NumberInStock)) {
        if (NumberInStock < 0) {
          string strResult = "The number in stock cannot be less than zero.";
          validationResults.Add(new ValidationResult(strResult, new[] { Utils.PropertyName<Spare>(x => x.NumberInStock) }));
          result = false;
        }
      }
      if (validateAllProperties || validationContext.MemberName == 
        Utils.PropertyName<Spare>(x => x.ReplenishmentLevel)) {
        // A null or non-positive level is skipped. With NumberInStock 5, a level of 5 or 7 fails
        // and a level of 4 passes, while a level of 0 never fails.
        if (ReplenishmentLevel != null && ReplenishmentLevel > 0 && ReplenishmentLevel >= (float?)NumberInStock) {
          string strResult = "The replenishment level must be less than the number in stock.";
          validationResults.Add(new ValidationResult(strResult, new[] { Utils.PropertyName<Spare>(x => x.ReplenishmentLevel) }));
          result = false;
        }
      }
      if(validateAllProperties || validationContext.MemberName == Utils.PropertyName<Spare>(x => x.MobilizationTimeLow) || 
        validationContext.MemberName == Utils.PropertyName<Spare>(x => x.MobilizationTimeHigh)) {
        // This is checked only when both ends are set. Equal values pass, so low 3 and high 3 is
        // accepted, while low 4 and high 3 flags both properties.
        if (MobilizationTimeLow != null && MobilizationTimeHigh != null && MobilizationTimeLow > MobilizationTimeHigh) {
          string strResult = "The mobilization time low must be less than the mobilization time high.";
          validationResults.Add(new ValidationResult(strResult, new[] { Utils.PropertyName<Spare>(x=>x.MobilizationTimeLow),
          Utils.PropertyName<Spare>(x=>x.MobilizationTimeHigh) }));
          result = false;
        }
      }
      return result;
    }
  }
}
