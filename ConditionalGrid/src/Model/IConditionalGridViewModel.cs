/*
 * Lets an element ask its owning view model to delete it.
 */
using System.Windows;

namespace ConditionalGrid.Model
{
    public interface IConditionalGridViewModel
    {
        void DeleteConditionalElement(ConditionalElement conditionalElement);
    }
}
