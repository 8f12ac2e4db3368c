/*
 * Contract for a view model that can delete a given parallel block.
 */
namespace ParallelBlockGrid.Model
{
    public interface IParallelBlockGridViewModel
    {
        void DeleteParallelBlock(ParallelBlock parallelBlock);
    }
}
