/*
 * Pairs an IDataReader with the IDbConnection it reads from, so one Dispose call releases both.
 * Callers either pass both to the two-argument constructor or set them through the properties
 * before disposing. Dispose closes and disposes the reader if it is still open. It then closes and
 * disposes the connection unless it is already closed or broken. A flag makes every later Dispose
 * call return at once.
 */
using System.Data;
using System.Data.SqlClient;

namespace EVTADOR.DAL.Odbc
{
    public class EVTADOROdbcDataReader : EVTADOR.DAL.Abstracts.EVTADORDataReader
    {
        public EVTADOROdbcDataReader()
        {
        }
        public EVTADOROdbcDataReader(IDataReader dataReader, IDbConnection connection)
        {
            _returnedDataReader = dataReader;
            _connection = connection;
        }
        /// <summary>
        ///  Implementation of Dispose to release database connection
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
                        
            if (disposing)
            {
                // Both the reader and the connection must be assigned before disposal, because the
                // parameterless constructor leaves them null and they are dereferenced here.
                if (_returnedDataReader.IsClosed == false)
                {
                    _returnedDataReader.Close();
                    _returnedDataReader.Dispose();
                }
                
                
                if (_connection.State != ConnectionState.Closed && _connection.State != ConnectionState.Broken)
                {
                    _connection.Close();
                    _connection.Dispose();
                }
            }
            // Set after the cleanup, so a repeated Dispose hits the early return instead of
            // touching released objects.
            _disposed = true;
        }
        
        public override void Dispose()
        {
            Dispose(true);
        }
        public override IDataReader ReturnedDataReader
        {
            get { return _returnedDataReader; }
            set { _returnedDataReader = value; }
        }
        public override IDbConnection Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }
        
        private IDbConnection _connection;
        private IDataReader _returnedDataReader;
        private bool _disposed = false;
    }
}
