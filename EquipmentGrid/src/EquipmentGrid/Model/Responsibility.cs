/*
 * Pairs a numeric ID with a display description; the grid shows the description and keeps the ID.
 */
namespace EquipmentGrid.Model
{
  public class Responsibility
  {
    protected int m_nID;

    public int ID
    {
      get { return m_nID; }
      set { m_nID = value; }
    }

    protected string m_strDescription = "";

    public string Description
    {
      get { return m_strDescription; }
      set { m_strDescription = value; }
    }

    #region Construction and deconstruction
    /// <summary>
    /// The description is stored as given, even null, so ToString may return null.
    /// </summary>
    public Responsibility(int nID, string strDescription)
    {
      m_nID = nID;
      m_strDescription = strDescription;
    }

    public override string ToString()
    {
      return Description;
    }
    #endregion
  }
}
