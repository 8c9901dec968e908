using System;
using System.Data;

namespace EVTADOR.DAL.Abstracts
{
    /// <summary>
    /// Pairs an open reader with its connection so disposing the wrapper can close both.
    /// </summary>
    public abstract class EVTADORDataReader : IDisposable
    {
        /// <summary>
        /// One of implementation of IDisposable, dispose to release database connection
        /// </summary>
        public abstract void Dispose();
        public abstract IDbConnection Connection 
        { 
            get; 
            set; 
        }
        public abstract IDataReader ReturnedDataReader 
        { 
            get; 
            set; 
        }
    }
}
