// Stand-in for the COleDispatchDriver wrappers of two automation servers (PP.*, FLG.*),
// as the host program's managed half (008/017) uses them; the decompiler's short names stay. The
// native program is absent: each type is opaque, with a size or fields only where the code gives
// them (the code reaches every other field by byte offset).

namespace FLG
{
    public struct Application { }
    public struct Document { }
    public struct DrawObject { }
    public struct Page { }
}

namespace PP
{
    public struct Application { }
    public struct Presentation { }
    public struct Presentations { }
    public struct SlideShowSettings { }
}
