namespace FlowGrid.View
{
    /// <summary>
    /// The MFC edit and pane commands a product view takes from the control (FlowGridCtrl), each
    /// OnUpdate member answering whether its command can run now.
    /// </summary>
    public interface IViewMFCCommandTarget
    {
        void OnDeactivateView();

        void OnEditCopy();
        bool OnUpdateEditCopy();

        void OnEditCut();
        bool OnUpdateEditCut();

        void OnEditPaste();
        bool OnUpdateEditPaste();

        void OnEditClear();
        bool OnUpdateEditClear();

        void OnEditSelectAllCells();
        bool OnUpdateEditSelectAllCells();

        void OnEditUndo();
        bool OnUpdateEditUndo();

        void OnEditRedo();
        bool OnUpdateEditRedo();

        void OnNextPane();
        void OnPrevPane();
    }
}
