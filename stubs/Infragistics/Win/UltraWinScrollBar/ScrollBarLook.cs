// Stand-in for the commercial WinForms grid suite (namespace Infragistics.Win.UltraWinScrollBar), written
// from its callers only: the appearances of a grid's scroll bars, kept as the designer writes them.
namespace Infragistics.Win.UltraWinScrollBar
{
    public class ScrollBarLook
    {
        public Appearance Appearance { get; set; }
        public Appearance AppearanceHorizontal { get; set; }
        public Appearance AppearanceVertical { get; set; }
        public Appearance TrackAppearanceHorizontal { get; set; }
        public Appearance TrackAppearanceVertical { get; set; }
    }
}
