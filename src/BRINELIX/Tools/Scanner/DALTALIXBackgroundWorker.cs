using System;
using System.ComponentModel;
using System.Threading;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// Background worker that can also run a delegate on the thread that started it (the UI thread),
    /// waiting for it to finish.
    /// </summary>
    public class DALTALIXBackgroundWorker : BackgroundWorker
    {
        private SynchronizationContext _context;

        public DALTALIXBackgroundWorker()
            : base()
        {
        }

        /// <summary>
        /// Starts the work; the caller's synchronization context is kept for Invoke.
        /// </summary>
        public new void RunWorkerAsync(object argument)
        {
            _context = SynchronizationContext.Current;
            base.RunWorkerAsync(argument);
        }

        /// <summary>
        /// Runs the method with the arguments on the thread that started the work and returns its
        /// result. Without a synchronization context it runs on the calling thread.
        /// </summary>
        public object Invoke(Delegate method, params object[] args)
        {
            SynchronizationContext context = _context;
            if (context == null || context == SynchronizationContext.Current)
                return method.DynamicInvoke(args);

            object result = null;
            Exception error = null;
            context.Send(delegate
            {
                try
                {
                    result = method.DynamicInvoke(args);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }, null);

            if (error != null)
                throw error;
            return result;
        }
    }
}
