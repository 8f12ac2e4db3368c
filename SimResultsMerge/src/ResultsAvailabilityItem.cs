/*
 * Holds the two numbers of one availability row, life and transactions occurrence, as plain
 * read-write properties with no checks; both start at zero.
 */
namespace SimResultsMerge
{
	public class ResultsAvailabilityItem
	{
		protected double m_dOccurenceDataLife;
		public double dOccurenceDataLife { 
				get { return m_dOccurenceDataLife; }
				set { m_dOccurenceDataLife = value; }
		}

		protected double m_dOccurenceDataTransactions;
		public double dOccurenceDataTransactions
		{
				get { return m_dOccurenceDataTransactions; }
				set { m_dOccurenceDataTransactions = value; }
		}
	}
}
