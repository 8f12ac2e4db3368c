/*
 * Holds one row of values: a description, fails on demand, passive fails, transactions, and a
 * percentage of maximum potential runtime, plus a flag for whether the row has been merged with
 * another block. It only stores these values and does no parsing or merging.
 */
#region Using Directives


#endregion

namespace SimResultsMerge
                {
                    /// <summary>
                    /// Each property reads and writes its protected backing field without checks,
                    /// so any value, including negative or non-finite doubles, is stored as given.
                    /// </summary>
                    public class ResultsPassiveRedundancyItem
                    {
                        #region Properties

                        /// <summary>
                        /// Starts as an empty string rather than null.
                        /// </summary>
                        protected string m_strDescription = "";
                        public string strDescription
                        {
                            get {
                                return m_strDescription;
                            }

                            set {
                                m_strDescription = value;
                            }
                        }

                        /// <summary>
                        /// The double fields start at 0 until set.
                        /// </summary>
                        protected double m_dFailsOnDemand;
                        public double dFailsOnDemand
                        {
                            get {
                                return m_dFailsOnDemand;
                            }

                            set {
                                m_dFailsOnDemand = value;
                            }
                        }

                        protected double m_dPassiveFails;
                        public double dPassiveFails
                        {
                            get {
                                return m_dPassiveFails;
                            }

                            set {
                                m_dPassiveFails = value;
                            }
                        }

                        protected double m_dTransactions;
                        public double dTransactions
                        {
                            get {
                                return m_dTransactions;
                            }

                            set {
                                m_dTransactions = value;
                            }
                        }

                        protected double m_dPercentageMaxPotentialRuntime;
                        public double dPercentageMaxPotentialRuntime
                        {
                            get {
                                return m_dPercentageMaxPotentialRuntime;
                            }

                            set {
                                m_dPercentageMaxPotentialRuntime = value;
                            }
                        }

                        /// <summary>
                        /// Public field, not a property, so callers set it directly. It starts
                        /// false.
                        /// </summary>
                        public bool bBeenMergedWithAnotherBlock;

                        #endregion

                        #region Constructor

                        public ResultsPassiveRedundancyItem()
                        {
                            bBeenMergedWithAnotherBlock = false;
                        }

                        #endregion
                    }
}
