/*
 * Pairs an integer ID with a description. The field defaults of -1 and empty are always
 * overwritten by the only constructor. ToString returns the description, so lists and bound
 * controls display the text.
 */
namespace ScheduledGrid.Model
{
    public class Responsibility
    {
        protected int m_nID = -1;
        public int ID
        {
            get { return m_nID; }
            set { m_nID=value; }
        }
        protected string m_strDescription="";
        public string Description
        {
            get { return m_strDescription; }
            set {m_strDescription = value;}
        }
        //==============================================================================
        public Responsibility(int nID, string strDescription)
        {
            m_nID = nID;
            m_strDescription = strDescription;
        }
        //==============================================================================
        public override string ToString()
        {
            return Description;
        }
    }
}
