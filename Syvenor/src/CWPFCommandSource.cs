using System.Collections.Generic;
using Microsoft.VisualC.MFC;

/// <summary>
/// The command source a CWPFView hands to a hosted WPF element that is an ICommandTarget (see
/// Module1.CWPFView_Create). The element registers a handler per MFC command id; a posted command runs the
/// handler registered for its id, and the update handlers are kept for the view's command UI.
/// </summary>
internal class CWPFCommandSource : ICommandSource
{
    private readonly Dictionary<uint, CommandHandler> m_commandHandlers = new Dictionary<uint, CommandHandler>();
    private readonly Dictionary<uint, CommandUIHandler> m_commandUIHandlers = new Dictionary<uint, CommandUIHandler>();

    public void AddCommandHandler(uint cmdID, CommandHandler cmdHandler)
    {
        m_commandHandlers[cmdID] = cmdHandler;
    }

    public void AddCommandUIHandler(uint cmdID, CommandUIHandler cmdUIHandler)
    {
        m_commandUIHandlers[cmdID] = cmdUIHandler;
    }

    public void PostCommand(uint command)
    {
        CommandHandler handler;
        if (m_commandHandlers.TryGetValue(command, out handler))
        {
            handler(command);
        }
    }
}
