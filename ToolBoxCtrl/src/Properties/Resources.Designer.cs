//------------------------------------------------------------------------------
// Strongly typed access to Properties/Resources.resx (41 entries). The images, symbols and
// cursors are blank placeholders: the originals are not part of the sources.
//------------------------------------------------------------------------------

namespace ToolBoxCtrl.Properties {
    using System;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ToolBoxCtrl.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap Archive {
            get {
                object obj = ResourceManager.GetObject("Archive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Copy {
            get {
                object obj = ResourceManager.GetObject("Copy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] CopyCursor {
            get {
                object obj = ResourceManager.GetObject("CopyCursor", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] DefaultSymbol {
            get {
                object obj = ResourceManager.GetObject("DefaultSymbol", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] DefIconBerth {
            get {
                object obj = ResourceManager.GetObject("DefIconBerth", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] DefIconShadowTank {
            get {
                object obj = ResourceManager.GetObject("DefIconShadowTank", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] DefIconSubnetExport {
            get {
                object obj = ResourceManager.GetObject("DefIconSubnetExport", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] DefIconSubnetFeed {
            get {
                object obj = ResourceManager.GetObject("DefIconSubnetFeed", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] DefIconSubnetProcess {
            get {
                object obj = ResourceManager.GetObject("DefIconSubnetProcess", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] DefIconSubnetStorage {
            get {
                object obj = ResourceManager.GetObject("DefIconSubnetStorage", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] DefIconTransportBarge {
            get {
                object obj = ResourceManager.GetObject("DefIconTransportBarge", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] DefIconTransportRailCar {
            get {
                object obj = ResourceManager.GetObject("DefIconTransportRailCar", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] DefIconTransportRoadCar {
            get {
                object obj = ResourceManager.GetObject("DefIconTransportRoadCar", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] DefIconTransportShip {
            get {
                object obj = ResourceManager.GetObject("DefIconTransportShip", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Delete {
            get {
                object obj = ResourceManager.GetObject("Delete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Filter {
            get {
                object obj = ResourceManager.GetObject("Filter", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string IDS_NUMERICFIELD_ERR {
            get {
                return ResourceManager.GetString("IDS_NUMERICFIELD_ERR", resourceCulture);
            }
        }
        
        internal static string IDS_NUMERICFIELD_GEN_ERROR {
            get {
                return ResourceManager.GetString("IDS_NUMERICFIELD_GEN_ERROR", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ImgIconTextRelationIconsAndNames {
            get {
                object obj = ResourceManager.GetObject("ImgIconTextRelationIconsAndNames", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ImgIconTextRelationIconsOnly {
            get {
                object obj = ResourceManager.GetObject("ImgIconTextRelationIconsOnly", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ImgIconTextRelationNamesOnly {
            get {
                object obj = ResourceManager.GetObject("ImgIconTextRelationNamesOnly", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ImgIconTextRelationNamesUnderIcons {
            get {
                object obj = ResourceManager.GetObject("ImgIconTextRelationNamesUnderIcons", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] MoveCursor {
            get {
                object obj = ResourceManager.GetObject("MoveCursor", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MoveFolderHS {
            get {
                object obj = ResourceManager.GetObject("MoveFolderHS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap NewFolderHS {
            get {
                object obj = ResourceManager.GetObject("NewFolderHS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap openfolderHS {
            get {
                object obj = ResourceManager.GetObject("openfolderHS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Paste {
            get {
                object obj = ResourceManager.GetObject("Paste", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Restore {
            get {
                object obj = ResourceManager.GetObject("Restore", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowHideFolder {
            get {
                object obj = ResourceManager.GetObject("ShowHideFolder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TypeBlackBox {
            get {
                object obj = ResourceManager.GetObject("TypeBlackBox", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TypeBranch {
            get {
                object obj = ResourceManager.GetObject("TypeBranch", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TypeCondEvent {
            get {
                object obj = ResourceManager.GetObject("TypeCondEvent", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TypeDefault {
            get {
                object obj = ResourceManager.GetObject("TypeDefault", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TypePBlock {
            get {
                object obj = ResourceManager.GetObject("TypePBlock", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TypePUnit {
            get {
                object obj = ResourceManager.GetObject("TypePUnit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TypeRefBerth {
            get {
                object obj = ResourceManager.GetObject("TypeRefBerth", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TypeRefTransport {
            get {
                object obj = ResourceManager.GetObject("TypeRefTransport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TypeSchedEvent {
            get {
                object obj = ResourceManager.GetObject("TypeSchedEvent", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TypeSubnet {
            get {
                object obj = ResourceManager.GetObject("TypeSubnet", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TypeSummSubnet {
            get {
                object obj = ResourceManager.GetObject("TypeSummSubnet", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TypeUnschedEvent {
            get {
                object obj = ResourceManager.GetObject("TypeUnschedEvent", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
