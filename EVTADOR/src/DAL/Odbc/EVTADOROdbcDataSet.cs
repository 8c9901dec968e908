/*
 * Concrete DataSet holder that starts with an empty DataSet, so ReturnedDataSet is not null unless
 * a caller assigns null.
 */
using System.Data;
using System.Data.Odbc;

namespace EVTADOR.DAL.Odbc
{
    public class EVTADOROdbcDataSet : EVTADOR.DAL.Abstracts.EVTADORDataSet
    {
        public EVTADOROdbcDataSet()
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
