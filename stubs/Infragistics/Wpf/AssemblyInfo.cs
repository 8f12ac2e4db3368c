// Stand-in for the commercial WPF grid suite: the XAML namespaces its callers' .xaml files import, and the
// namespaces their code imports without using a type from them. Written from the callers only.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]
[assembly: XmlnsDefinition("http://infragistics.com/Editors", "Infragistics.Windows.Editors")]

namespace Infragistics.Windows.Helpers
{
    /// <summary>Keeps the namespace, which callers import but use nothing from.</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Infragistics.Controls
{
    /// <summary>Keeps the namespace, which callers import but use nothing from.</summary>
    internal static class NamespaceMarker
    {
    }
}
