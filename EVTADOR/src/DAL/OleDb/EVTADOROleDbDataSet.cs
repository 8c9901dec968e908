/*
 * Concrete DataSet holder that begins with an empty DataSet, so ReturnedDataSet stays non-null
 * unless a caller sets it to null.
 */
using System.Data;
using System.Data.OleDb;

namespace EVTADOR.DAL.OleDb
{
    public class EVTADOROleDbDataSet : EVTADOR.DAL.Abstracts.EVTADORDataSet
    {
        public EVTADOROleDbDataSet()
        {
            if (m_returnedDataSet == null)
            {
                m_returnedDataSet = new DataSet();
            }
        }
        public override DataSet ReturnedDataSet
        {
            get { return m_returnedDataSet; }
            set { m_returnedDataSet = value; }
        }
        private DataSet m_returnedDataSet;
    }
}
