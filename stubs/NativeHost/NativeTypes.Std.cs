// Stand-in for the C++ standard library classes (std::string, error_code, ios_base ...),
// as the host program's managed half (008/017) uses them; the decompiler's short names stay. The
// native program is absent: each type is opaque, with a size or fields only where the code gives
// them (the code reaches every other field by byte offset).

namespace std
{
    public struct _System_error { }
    public struct error_category { }
    public struct error_code { }
    public struct error_condition { }
    public struct exception { }
    public struct gw { }
    public struct ios_base
    {
        public struct failure { }
    }
    public struct nw { }
    public struct nx { }
    public struct ny { }
    public struct ob { }
    public struct op { }
    public struct system_error { }
}
