/*
 * Models one entry of a category list, which is either a real category with stored text or one of
 * two special rows, a None entry and a Create entry. GetDescription supplies fixed text for the
 * special rows, and ToString returns that text for display. The IComparable implementation sorts
 * the special rows ahead of the ordinary categories.
 */
using System;

namespace Syvenor.DocumentModel
{
    public class Category : IComparable
    {
        public const string DESCDATA_CATEGORIES = "Categories";
        public const string DESCDATA_CATEGORY = "Category";

        public enum EntryType
        {
            eCategory = 0,
            eNoneEntry = 1,
            eCreateEntry = 2,
        }

        /// <summary>
        /// Defaults to eCategory, so a new instance reports its stored description until the type
        /// is changed.
        /// </summary>
        protected EntryType m_entryType;

        public EntryType EntryTypeProp
        {
            get { return m_entryType; }
            set { m_entryType = value; }
        }

        public string Description
        {
            get { return GetDescription(); }
            set { SetDescription(value); }
        }

        protected string _strDescription = "";

        #region Constructor
        public Category()
        {
            
        }
        #endregion

        public override string ToString()
        {
            return Description;
        }

        public string GetDescription()
        {
            // For the special rows the stored text is ignored, so setting a description on them
            // has no visible effect.
            if (EntryType.eNoneEntry == m_entryType)
            {
                return "None";
            }
            if (EntryType.eCreateEntry == m_entryType)
            {
                return "Create...";
            }
            return _strDescription;
        }

        public void SetDescription(string strDesc)
        {
            _strDescription = strDesc;
        }

        #region IComparable Interface
        int IComparable.CompareTo(Object obj)
        {
            Category category = obj as Category;
            if (null != category)
            {
                // Special cases if one of the entries is none or new then that one is first and then sort by description
                if (this.EntryTypeProp == EntryType.eNoneEntry)  
                {
                    return (category.EntryTypeProp == EntryType.eNoneEntry) ? 0 : -1;
                }
                else if (category.EntryTypeProp == EntryType.eNoneEntry)
                {
                    return 1;
                }
                else if (this.EntryTypeProp == EntryType.eCreateEntry)
                {
                    return (category.EntryTypeProp == EntryType.eCreateEntry) ? 0 : -1;
                }
                else if (category.EntryTypeProp == EntryType.eCreateEntry)
                {
                    return 1;
                }

                // Only two ordinary categories reach this line, and they are ordered by
                // Description through string.CompareTo, which is culture-sensitive.
                return this.Description.CompareTo(category.Description);
            }
            else
            {
                // A null argument also lands here, since the as cast yields null.
                throw new ArgumentException("Category.IComparable.CompareTo Object is not a Category");
                
            }
        }
        
        
        #endregion          
        
  

        
    }
}
