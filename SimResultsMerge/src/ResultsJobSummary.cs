using System.IO;
using System.Collections.Generic;

namespace SimResultsMerge
{
    /// <summary>
    /// A key/value pair combining Categories (e.g. WATER) and Nr Jobs (e.g. 1.76), or, (e.g. Days OFFline 0.231)
    /// </summary>
    public class ResultJobSummaryItemDataPair
    {
        /// <summary>
        /// Average job count for the category, for example 1.76.
        /// </summary>
        protected double m_dNrJobs = 0;
        /// <summary>
        /// Days offline for the category, for example 0.231.
        /// </summary>
        protected double m_dDays = 0;

        public double dNrJobs
        {
            get { return m_dNrJobs; }
            set { m_dNrJobs = value; }
        }

        public double dDays
        {
            get { return m_dDays; }
            set { m_dDays = value; }
        }

        public ResultJobSummaryItemDataPair()
        {
            // empty ctor
        }
    }

    /// <summary>
    /// A catgory, e.g. WATER, COST, IDLE AGENTS etc that represents a collecion of (OFF)days and (NUMBER_OF_JOBS) counts.
    /// </summary>
    public class ResultsJobSummaryResourceCategory
    {
        /// <summary>
        /// Maps an integer key to a job count and days pair for this category.
        /// </summary>
        public Dictionary<int, ResultJobSummaryItemDataPair> m_dictResultsJobYearItem;
        protected string m_strCategory = "";

        // property
        public string Category
        {
            get
            {
                return m_strCategory;
            }

            set
            {
                m_strCategory = value;
            }
        }

        /// <summary>
        /// On loading or merging, new instances of this class are instantiated with one call to a constructor
        /// containing this dictionary of default data.
        /// </summary>
        public ResultsJobSummaryResourceCategory()
        {
            m_dictResultsJobYearItem = new Dictionary<int, ResultJobSummaryItemDataPair>();

        }
    }

    /// <summary>
    /// A Stream / Line (consisting of Fields) / items / Resource... call it what you want, but essentially it is a collection
    /// containing categoires, resources contain many catgorues.
    /// </summary>
    public class ResultsJobSummaryResource
    {
       
        /// <summary>
        /// The order of categories in this list is the order they were added.
        /// </summary>
        public List<ResultsJobSummaryResourceCategory> m_listResultsJobSummaryResourceCategory;

        /// <summary>
        /// On loading or merging, new instances of this class are instantiated with one call to a constructor
        /// necessary setup processing is performed which creates this list.
        /// </summary>
        public ResultsJobSummaryResource()
        {
            m_listResultsJobSummaryResourceCategory = new List<ResultsJobSummaryResourceCategory>();

        }
    }
}
