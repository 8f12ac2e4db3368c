namespace FlowGrid.ViewModel
{
    /// <summary>
    /// Marks the package view model (MainViewVM).
    /// </summary>
    public interface IMainViewVM
    {
    }

    /// <summary>
    /// Marks a product table view model (FlowProductVM).
    /// </summary>
    public interface IFlowProductVM
    {
    }

    /// <summary>
    /// Marks a table row view model (FlowRowVM).
    /// </summary>
    public interface IFlowRowVM
    {
    }
}
