/*
 * Wraps an IDataReader together with the IDbConnection it reads from, so that disposing the
 * wrapper closes both. The two are supplied through the constructor or the properties, and Dispose
 * runs its cleanup once, guarded by _disposed.
 */
using System.Data;
using System.Data.SqlClient;
using EVTADOR.DAL;
using EVTADOR.DAL.Abstracts;


namespace EVTADOR.DAL.MsSql
{
	/// <summary>
	/// Summary description for EVTADORMsSqlDataReader.
	/// </summary>
	public class EVTADORMsSqlDataReader:EVTADORDataReader
	{
		private IDbConnection _connection;
		private IDataReader _returnedDataReader;
		private bool _disposed=false;

		public EVTADORMsSqlDataReader()
		{
		}
        /// <summary>
        /// Takes the reader and the connection it came from; the wrapper then closes both when it
        /// is disposed.
        /// </summary>
        public EVTADORMsSqlDataReader(IDataReader dataReader, IDbConnection connection)
        {
            _returnedDataReader = dataReader;
            _connection = connection;
        }

        #region Dispose
        /// <summary>
        /// Dispose(bool disposing)
        /// Protected method.
        /// (arguments bool) disposing - method called to dispose.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            // Repeat calls return here, so the reader and connection are closed at most once.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Both fields must be set before Dispose runs with disposing true; the
                // parameterless constructor leaves them null. A reader that is already closed is
                // left as it is.
                if (!_returnedDataReader.IsClosed)
                {
                    _returnedDataReader.Close();
                    _returnedDataReader.Dispose();
                }
                // The connection is closed and disposed only when its state is neither Closed nor
                // Broken; for example, an Open connection is closed here, while a Broken one is
                // skipped.
                if (_connection.State != ConnectionState.Closed && _connection.State != ConnectionState.Broken)
                {
                    _connection.Close();
                    _connection.Dispose();
                }
            }
            _disposed = true;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Property: ReturnedDataReader
        /// Data reader returned.
        /// </summary>
        public override System.Data.IDataReader ReturnedDataReader
        {
            get { return _returnedDataReader; }
            set { _returnedDataReader = value; }
        }

        /// <summary>
        /// Property: Connection
        /// Connection used by the data reader.
        /// </summary>
        public override System.Data.IDbConnection Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }
	}
}
