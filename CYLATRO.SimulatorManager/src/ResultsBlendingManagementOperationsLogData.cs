/*
 * Holds two plain records: a tank's tag and id pair, and a time paired with a state string.
 * Neither type has logic beyond storing and returning its values.
 */
using Syvenor;

namespace CYLATRO.SimulatorManager
{
  public class ResultsBlendingManagementOperationsLogTank
  {
    protected int m_tagTank;
    public int TankTag
    {
      get
      {
        return m_tagTank;
      }
      set
      {
        m_tagTank = value;
      }
    }

    protected int m_nTankId;

    public int TankId
    {
      get
      {
        return m_nTankId;
      }
      set
      {
        m_nTankId = value;
      }
    }
  }

  public class ResultsBlendingManagementOperationsLogData
  {
    protected float m_fTime;
    public float Time
    {
      get
      {
        return m_fTime;
      }
      set
      {
        m_fTime = value;
      }
    }

    public string State
    {
      get
      {
        return m_strState;
      }
      set
      {
        m_strState = value;
      }
    }
    /// <summary>
    /// Initialized to empty so State reads as an empty string, not null, until it is set.
    /// </summary>
    protected string m_strState = "";
  }
}
