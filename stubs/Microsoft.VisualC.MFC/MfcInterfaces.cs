// Stand-in for the MFC managed interfaces (mfcmifc80.dll, namespace Microsoft.VisualC.MFC) that the
// native MFC host hands to the hosted WinForms/WPF views. Only the members the suite calls are declared.
namespace Microsoft.VisualC.MFC
{
    public delegate void CommandHandler(uint cmdID);

    public delegate void CommandUIHandler(uint cmdID, ICommandUI cmdUI);

    public interface ICommandUI
    {
        bool Enabled { get; set; }
    }

    public interface ICommandSource
    {
        void AddCommandHandler(uint cmdID, CommandHandler cmdHandler);
        void AddCommandUIHandler(uint cmdID, CommandUIHandler cmdUIHandler);
        void PostCommand(uint command);
    }

    public interface ICommandTarget
    {
        void Initialize(ICommandSource cmdSource);
    }

    public interface IView
    {
        void OnActivateView(bool activate);
        void OnInitialUpdate();
        void OnUpdate();
    }
}
