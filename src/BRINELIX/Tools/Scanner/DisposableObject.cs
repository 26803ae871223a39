using System;

using System.Collections.Generic;

namespace BRINELIX.Tools.Scanner
{
    public class ListBoxItemCollection<T> : List<ListBoxItem<T>> where T : IComparable
    {
        /// <summary>
        /// Initializes the list with the default capacity.
        /// </summary>
        public ListBoxItemCollection() : base() { }
        /// <summary>
        /// Initializes the list with room reserved for the given number of items.
        /// </summary>
        /// <param name="capacity">Initial capacity</param>
        public ListBoxItemCollection(int capacity) : base(capacity) { }
    }
    /// <summary>
    /// Runs DisposeObject at most once, even when Dispose is called from several threads.
    /// </summary>
    public abstract class DisposableObject : IDisposableObject
    {
        private bool _disposed;
        private object _sync;
        protected virtual void OnObjectDisposed(EventArgs e)
        {
            if (ObjectDisposed != null)
                ObjectDisposed(this, e);
        }


        /// <summary>
        /// Dispose object
        /// </summary>
        protected abstract bool DisposeObject(bool disposing);

        protected object Sync
        {
            get
            {
                // The lock object is created lazily; CompareExchange keeps only the first one
                // published, so racing threads all lock the same object.
                if (_sync == null)
                {
                    System.Threading.
                        Interlocked.CompareExchange(ref _sync, new object(), null);
                }
                return _sync;
            }
        }
        #region IDisposableObject Members

        public void Dispose()
        {
            Dispose(true);
        }
        public event EventHandler ObjectDisposed;

        public bool TryCheckDisposed()
        {
            return _disposed;
        }

        public void CheckDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(this.GetType().FullName);
        }

        #endregion


        #region IDisposableObject Members

        void Dispose(bool disposing)
        {
            // A check without the lock skips the lock once disposed; the second check inside the
            // lock stops two threads that both passed the first one.
            if (!_disposed)
            {
                bool needDispose;

                lock (Sync)
                {
                    try
                    {
                        if (!_disposed)
                        {
                            needDispose = this.DisposeObject(disposing);
                            // Finalization is suppressed only for an explicit Dispose and only
                            // when DisposeObject reports that it did the work.
                            if (needDispose && disposing)
                                GC.SuppressFinalize(this);
                        }
                    }
                    finally
                    {
                        // Set even when DisposeObject throws, so disposal is never retried and
                        // ObjectDisposed is still raised, once: a second thread finds it set.
                        if (!_disposed)
                        {
                            _disposed = true;
                            OnObjectDisposed(EventArgs.Empty);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
