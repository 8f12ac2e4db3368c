/*
 * Holds a copy of a toolbox item's icon settings so they can be edited as one value in a property
 * grid. GetIconPackagePropertyGrid copies the settings out of a ToolBoxItem, and after editing
 * SetIconPackagePropertyGrid writes them back onto the same or another item. ToString gives the
 * text the grid shows for the package: the icon's size on disk, its image kind, or "None".
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
    public class IconPropertyGridPackage
    {
        /// <summary>
        /// Identifies the item the package was copied from; SetIconPackagePropertyGrid does not
        /// write it back, so it only records the source.
        /// </summary>
        protected Guid? m_guidItemID = null;
        public Guid? RelatedItemID
        {
            get { return m_guidItemID; }
            set { m_guidItemID = value; }
        }

        protected Image m_imgIcon = null;
        public Image Icon
        {
            get { return m_imgIcon; }
            set { m_imgIcon = value; }
        }

        protected String m_strIconName = "";
        public String IconName
        {
            get { return m_strIconName; }
            set { m_strIconName = value; }
        }

        protected int m_tagIcon = 0;
        public int IconTag
        {
            get { return m_tagIcon; }
            set { m_tagIcon = value; }
        }

        protected Guid? m_guidIcon = null;
        public Guid? IconGuid
        {
            get { return m_guidIcon; }
            set { m_guidIcon = value; }
        }

        public IconPropertyGridPackage() { }

        /// <summary>
        /// Reads ID, Icon, IconName, IconTag and IconGuid from the item; the item must not be null
        /// or the first property read throws.
        /// </summary>
        public static IconPropertyGridPackage GetIconPackagePropertyGrid(ToolBoxItem itemToolbox)
        {
            IconPropertyGridPackage package = new IconPropertyGridPackage();
            if (package != null)
            {
                package.RelatedItemID = itemToolbox.ID;
                package.Icon = itemToolbox.Icon;
                package.IconName = itemToolbox.IconName;
                package.IconTag = itemToolbox.IconTag;
                package.IconGuid = itemToolbox.IconGuid;
            }
            return package;
        }

        /// <summary>
        /// Writes the edited image to IconExternal rather than Icon, along with name, tag and guid;
        /// the package's RelatedItemID is not checked against the item.
        /// </summary>
        public static void SetIconPackagePropertyGrid(ToolBoxItem itemToolbox, IconPropertyGridPackage package)
        {
            itemToolbox.IconExternal = package.Icon;
            itemToolbox.IconName = package.IconName;
            itemToolbox.IconTag = package.IconTag;
            itemToolbox.IconGuid = package.IconGuid;
        }

        /// <summary>
        /// Produces the grid's display text; any exception is shown in a message box and whatever
        /// text was built so far, possibly empty, is returned.
        /// </summary>
        public override string ToString()
        {
            string strRet = "";
            string strType = "";
            int symSize = 0;
            
            try
            {
                if (m_imgIcon != null)
                {
                    if(m_imgIcon is Metafile)
                    {
                        strType = "Metafile";
                    }
                    else
                    {
                        strType = "Image";
                    }
                    // The size comes from UtilsImage.GetSymbolSizeOnDisk; a result of zero or less
                    // falls back to showing only the image kind.
                    symSize = UtilsImage.GetSymbolSizeOnDisk(m_imgIcon);
                    if (symSize > 0)
                    {
                        float fSize = symSize;
                        // Thresholds are strict, so exactly 1024 bytes prints "1024 Bytes"; 1536
                        // prints "1.5 KB" and 2621440 prints "2.5 MB", with at most three
                        // decimals.
                        if (symSize > (1024 * 1024))
                        {
                            fSize /= (1024*1024);
                            strRet = String.Format("{0} MB", fSize.ToString("0.###"));
                        }
                        else if (symSize > 1024)
                        {
                            fSize /= 1024;
                            strRet = String.Format("{0} KB", fSize.ToString("0.###"));
                        }
                        else
                        {
                            strRet = String.Format("{0} Bytes", symSize.ToString());
                        }
                    }
                    else
                    {
                        // Reached when the size is not positive, giving "Metafile" or "Image".
                        strRet = strType;
                    }
                }
                else
                {
                    // A missing icon is shown as "None".
                    strRet = "None";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ToolBox.ProductName);
            }
            return strRet;
        }
    }
}
