/*
 * Plain data holder for one production statistics row: a type label, normal and make-up volumes as
 * both a percentage and units, a make-up figure and an integer priority, each behind a get/set
 * property with no checks.
 */
using System;

namespace SimResultsMerge
{
  class ResultsProductionStatsItem
  {
    #region Data Members
    /// <summary>
    /// Starts as an empty string, so Type is not null until something sets it.
    /// </summary>
    protected string m_strType = "";
    protected double m_dNormalVolumePercentage;
    protected double m_dNormalVolumeUnits;
    protected int m_iPri;
    protected double m_dMakeUps;
    protected double m_dMakeUpVolumePercentage;
    protected double m_dMakeUpVolumeUnits;
    #endregion

    #region Properties
    public string Type { get { return(m_strType); } set { m_strType = value; } }
    public double NormalVolumePercentage { get { return(m_dNormalVolumePercentage); } set { m_dNormalVolumePercentage = value; } }
    public double NormalVolumeUnits { get { return(m_dNormalVolumeUnits); } set { m_dNormalVolumeUnits = value; } }
    public int Pri { get { return(m_iPri); } set { m_iPri = value;} }
    public double MakeUps { get { return(m_dMakeUps); } set { m_dMakeUps = value; } }
    public double MakeUpVolumePercentage { get { return(m_dMakeUpVolumePercentage); } set { m_dMakeUpVolumePercentage = value; } }
    public double MakeUpVolumeUnits { get { return(m_dMakeUpVolumeUnits); } set { m_dMakeUpVolumeUnits = value; } }
    #endregion
  };
}
