namespace FlowGrid.ViewModel
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Collection of flow grid product VM objects
    /// </summary>
    public class FlowProductVMCollection : ObservableCollection<FlowProductVM>, IDisposable
    {
        #region Construction and destruction
        /// <summary>
        /// Static construction method
        /// </summary>
        /// <returns>FlowProductVMCollection object</returns>
        public static FlowProductVMCollection Create()
        {
            return new FlowProductVMCollection();
        }

        // Private c'tor. Use the Create method to instantiate!
        private FlowProductVMCollection()
        {
        }

        /// <summary>
        /// Dispose pattern protected method
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag does not guard the loop, so calling Dispose again disposes the items that
            // are still in the list.
            if (!this.disposed)
            {
                this.disposed = true;
            }
            foreach (FlowProductVM p in this)
            {
                // Each product is disposed before Clear, so the products end up both disposed and
                // removed.
                p.Dispose();
            }
            Clear();
        }

        /// <summary>
        /// Dispose pattern public method
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Disposed indicator
        /// </summary>
        private bool disposed;
    }
}
