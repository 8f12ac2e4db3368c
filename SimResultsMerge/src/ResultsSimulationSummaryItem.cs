/*
 * Holds one summary entry: information text, additional information text, a unit string, a value
 * and an additional value, as plain read-write properties. The strings start empty rather than
 * null, so they can be read or concatenated before being set; the numbers start at zero.
 */
namespace SimResultsMerge
{
	public class ResultsSimulationSummaryItem
	{
		protected string m_strInformation="";
		public string strInformation 
		{
			get { return m_strInformation; }
			set { m_strInformation = value; }
		}

		protected string m_strAdditionalInformation = "";
		public string strAdditionalInformation
		{
			get { return m_strAdditionalInformation; }
			set { m_strAdditionalInformation = value; }
		}

		protected string m_strUnits = "";
		public string strUnits
		{
			get { return m_strUnits; }
			set { m_strUnits = value; }
		}
		
		protected double m_dValue;
		public double dValue
		{
			get { return m_dValue; }
			set { m_dValue = value; }

		}

		protected double m_dAdditionalValue;
		public double AdditionalValue
		{
			get { return m_dAdditionalValue; }
			set { m_dAdditionalValue = value; }
		}
	}
}
