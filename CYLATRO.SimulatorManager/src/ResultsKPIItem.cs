/*
 * Holds the matching rules for one KPI: its identifier, the text line that marks it, a delimiter,
 * a data format string and the expected parameter count. All values are fixed at construction
 * except IDLine, which has a setter.
 */
namespace CYLATRO.SimulatorManager
{
  public class ResultsKPIItem
  {

  
   
    /// <summary>
    /// Without a delimiter argument, Delimiter keeps its default of ":".
    /// </summary>
    public ResultsKPIItem(ResultsKPI.KPIIdentifier nID, string strIDLine, string strDataFormat, int nNumParams)
    {
      m_nID				= nID;
      m_strIDLine			= strIDLine;
      m_strDataFormat		= strDataFormat;
      m_nNumParams		= nNumParams;
    }
    
    public ResultsKPIItem(ResultsKPI.KPIIdentifier nID, string strIDLine,string strDelimiter, string strDataFormat, int nNumParams)
    {
      m_nID				= nID;
      m_strIDLine			= strIDLine;
	  m_strDelimiter		= strDelimiter;
      m_strDataFormat		= strDataFormat;
      m_nNumParams		= nNumParams;
    }

	public ResultsKPI.KPIIdentifier  Identifier
	{
		get {return m_nID;}
	}

	public string IDLine
	{
		get {return m_strIDLine;}
		set {m_strIDLine = value;}
	}
	
	public string Delimiter
	{
		get {return m_strDelimiter;}
	}

	public string DataFormat
	{
		get {return m_strDataFormat;}
	}

	public int NumParams
	{
		get {return m_nNumParams;}
	}
	
    protected ResultsKPI.KPIIdentifier m_nID;
    protected string                   m_strIDLine		= "";
	/// <summary>
	/// Default delimiter, used when the four-argument constructor is called.
	/// </summary>
	protected string				   m_strDelimiter	= ":";
    protected string                   m_strDataFormat	= "";
    protected int                      m_nNumParams;
    
  }
}
