/*
 * Pairs a filter kind with a category string for one combo box entry; ToString returns the
 * category, so that text is what the list shows.
 */
using System.Windows.Forms;
using ZipLib;

namespace ToolBoxCtrl
{
  public class ComboCategoryFilter
  {
    /// <summary>
    /// Values run from no filtering (0) and entries without a category up to filtering on one named
    /// category.
    /// </summary>
    public enum FilterType : int
    {
      eNoFilter = 0,
      eNoCategory,
      eCategoryFilter
    }
    public const string NoCategoryIDString = @"!<=!!!NOCATEGORYFILTER!!!}}#";

    protected FilterType m_filterType = FilterType.eNoFilter;
    public FilterType TypeOfFilter
    {
      get { return m_filterType; }
      set { m_filterType = value; }
    }

    public string Category
    {
      get { return m_strCategory; }
      set { m_strCategory = value; }
    }
    protected string m_strCategory = "";

    public ComboCategoryFilter(FilterType filterType, string strCategory)
    {
      m_filterType = filterType;
      m_strCategory = strCategory;
    }

    public override string ToString()
    {
      return this.Category;
    }
  }

}
