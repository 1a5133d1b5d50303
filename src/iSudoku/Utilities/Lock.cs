/*
 * Holds the monitor of the given object from construction until Dispose, so a using block runs its
 * body under that lock. Every Dispose call exits the monitor once, so each instance must be
 * disposed exactly once, on the thread that created it.
 */
namespace Syrobex.iSudoku.Utilities {
    using System;
    using System.Threading;
    using System.Runtime.InteropServices;

    internal sealed class Lock : IDisposable
    {
        private object m_pObject;

        public Lock(object pObject) {
            m_pObject = pObject;
            Monitor.Enter(m_pObject);
        }

        private void Release() {
            Monitor.Exit(m_pObject);
        }

        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                Monitor.Exit(m_pObject);
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
