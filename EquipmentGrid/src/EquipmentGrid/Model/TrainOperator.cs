/*
 * Models a train operator that the grid offers by description and refers to by tag. LoadFromXML
 * restores the description from a short attribute after the base fields are loaded. CompareTo lets
 * operator lists be sorted alphabetically, and a new instance starts with a new GUID and an empty
 * description.
 */
using OBBEBEX.Shared;
using OBBEBEX.Shared.EquipmentGrid;
using static OBBEBEX.Shared.GUI32;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;

namespace EquipmentGrid.Model
{
  public class TrainOperator : TaggedObject, IComparable
  {
    #region Constants for serializing to XML
    public const string DESCDATA_TRAINOPERATORS = "TrainOperators";
    /// <summary>
    /// Short element and attribute names; any XML these are read from must use exactly these
    /// strings.
    /// </summary>
    public const string DESCDATA_TRAINOPERATOR = "Op";
    public const string DESCDATA_TRAINOPERATOR_DESCRIPTION = "Desc";
    #endregion

    #region Properties
    protected string m_strDescription = "";
    public string Description { get { return GetDescription(); } set { SetDescription(value); } }
    #endregion

    #region Construction and deconstruction
    /// <summary>
    /// Each instance gets a fresh GUID string.
    /// </summary>
    public TrainOperator()
    {
      m_strDyncreate = "CTrainOperator";
      m_strItemGuid = System.Guid.NewGuid().ToString();
      m_strStockObject = "0";
    }

    public override string ToString()
    {
      return Description;
    }
    #endregion

    #region Property access
    public string GetDescription()
    {
      return m_strDescription;
    }
    public void SetDescription(string strDesc)
    {
      m_strDescription = strDesc;
    }
    #endregion

    #region Persistence
    /// <summary>
    /// A missing Desc attribute leaves the description as "". Errors are traced and shown, not
    /// rethrown.
    /// </summary>
    public override void LoadFromXML(XmlNode node)
    {
      try
      {
        base.LoadFromXML(node);
        XMLUtils.GetAttributeValue(node, DESCDATA_TRAINOPERATOR_DESCRIPTION, ref m_strDescription, "");
      }
      catch (Exception exc)
      {
        Trace.WriteLine(exc.Message + exc.StackTrace);
        MessageBox.Show(exc.Message, EquipmentGridCtrl.ProductName);
      }
    }
    #endregion

    #region IComparable Members

    /// <summary>
    /// Compares descriptions with the current culture's string comparison; passing anything other
    /// than a TrainOperator throws ArgumentException.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
      TrainOperator trainOperator2 = obj as TrainOperator;
      if (trainOperator2 != null)
        return this.Description.CompareTo(trainOperator2.Description);
      else
        throw new System.ArgumentException(
          "TrainOperator.IComparable.CompareTo Object is not a TrainOperator");
    }

    #endregion
  }
}
