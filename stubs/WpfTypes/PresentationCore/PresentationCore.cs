/*
 * Stands in for WPF's PresentationCore where there is no WPF (Mono): the enum that 010's view
 * models keep in fields and the brushes 014's models keep in fields, so those classes load. Used by
 * the tests only.
 */
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
  public enum Visibility
  {
    Visible,
    Hidden,
    Collapsed
  }
}

namespace System.Windows.Media
{
  /// <summary>
  /// The brushes 014's models keep in fields.
  /// </summary>
  public class Brush
  {
  }

  public class VisualBrush : Brush
  {
  }
}
