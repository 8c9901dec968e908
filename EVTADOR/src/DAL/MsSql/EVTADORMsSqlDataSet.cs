/*
 * Holds the DataSet a query fills, behind the abstract EVTADORDataSet result type. It starts with
 * an empty DataSet, so ReturnedDataSet is non-null until a caller replaces it.
 */
using System.Data;
using System.Data.SqlClient;
using EVTADOR.DAL;
using EVTADOR.DAL.Abstracts;


namespace EVTADOR.DAL.MsSql
{
	/// <summary>
	/// Summary description for EVTADORMsSqlDataSet.
	/// </summary>
    public class EVTADORMsSqlDataSet : EVTADORDataSet
	{
		
        private DataSet m_returnedDataSet;

		public EVTADORMsSqlDataSet()
		{
            // The field is always null at this point, so a new empty DataSet is always created.
            if (m_returnedDataSet == null)
            {
                m_returnedDataSet = new DataSet();
            }

		}

        /// <summary>
        /// Property: ReturnedDataSet
        /// Data Set returned.
        /// </summary>
        public override DataSet ReturnedDataSet
        {
            get { return m_returnedDataSet; }
            set { m_returnedDataSet = value; }
        }

	}
}
