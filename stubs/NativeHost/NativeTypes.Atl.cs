// Stand-in for the ATL classes (CStringW and the other string and date types),
// as the host program's managed half (008/017) uses them; the decompiler's short names stay. The
// native program is absent: each type is opaque, with a size or fields only where the code gives
// them (the code reaches every other field by byte offset).

namespace ATL
{
    public struct aw { }
    public struct cf { }
    public struct COleDateTime { }
    public struct COleDateTimeSpan { }
    public struct CSimpleStringW { }
    public struct Cstr { }
    public struct CString { }
    public struct CStringW { }
    public struct IAtlStringMgr { }
    public struct ij { }
    public struct ik { }
    public struct lz { }
    public struct ox { }
    public struct oz { }
    public struct pb { }
    public struct pd { }
    public struct pf { }
    public struct ph { }
    public struct pj { }
    public struct pl { }
    public struct pn { }
    public struct pp { }
    public struct pr { }
    public struct pt { }
    public struct pw { }
    public struct py { }
    public struct qa { }
    public struct qc { }
    public struct qe { }
    public struct qg { }
    public struct qi { }
    public struct qk { }
    public struct qm { }
    public struct qo { }
    public struct qq { }
    public struct wi { }
}
