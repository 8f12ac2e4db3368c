// ScheduledGridCtrl.xaml.cs imports the namespace Utility and uses nothing from it; declaring it lets
// that using compile.
namespace Utility
{
}
