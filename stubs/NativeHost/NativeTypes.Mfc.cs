// Stand-in for the native MFC Windows Forms hosting classes (CWinFormsView, CWinFormsControlSite),
// as the host program's managed half (008/017) uses them; the decompiler's short names stay. The
// native program is absent: each type is opaque, with a size or fields only where the code gives
// them (the code reaches every other field by byte offset).

namespace Microsoft.VisualC.MFC
{
    public struct CWinFormsControlSite { }
    public struct CWinFormsView { }
    public struct CWinFormsView_WrapperOfControlSite { }
}
