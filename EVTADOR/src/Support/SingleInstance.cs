/*
 * Detects an already running copy of the application through a named mutex created at
 * construction; FirstInstance reports whether this process got initial ownership, and Dispose
 * releases and closes the mutex only in that case.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace EVTADOR.Support
{
    public class SingleInstance : IDisposable
    {
        private Mutex m_mutex;
        private bool m_firstInstance = false;
        private bool m_disposed = false;

        public SingleInstance()
        {
            // A backslash in a mutex name is read as a kernel namespace separator, so the data
            // path is flattened with underscores.
            string fname = Application.CommonAppDataPath.Replace("\\", "_");
            m_mutex = new Mutex(true, fname, out m_firstInstance);
        }
        ~SingleInstance()
        {
            Dispose(false);
        }
        protected virtual void Dispose(bool disposing)
        {
            if( m_disposed)
                return;
            if( disposing)
            {
                if( m_mutex != null && m_firstInstance == true)
                {
                    m_mutex.ReleaseMutex();
                    m_mutex.Close();
                }
                GC.SuppressFinalize(this);
            }
            m_disposed = true;
        }
        public void Dispose()
        {
            Dispose(true);
        }

        public bool FirstInstance
        {
            get
            {
                return m_firstInstance;
            }
        }
    }
}
