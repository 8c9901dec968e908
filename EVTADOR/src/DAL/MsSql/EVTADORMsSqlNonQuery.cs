using System.Data.SqlClient;
using EVTADOR.DAL;
using EVTADOR.DAL.Abstracts;


namespace EVTADOR.DAL.MsSql
{
	/// <summary>
	/// Summary description for EVTADORMsSqlNonQuery.
	/// </summary>
    public class EVTADORMsSqlNonQuery : EVTADORNonQuery
	{

        /// <summary>
        /// Stays 0 until set; the property comment gives -1 for an unknown count.
        /// </summary>
        private int  m_affectedRecords;

		/// <summary>
        /// Property: AffectedRecords
        /// Returns number of records affected by INSERT,UPDATE,DELETE. -1 if unknown.
        /// </summary>
        public override int AffectedRecords
        {
            get { return m_affectedRecords; }
            set { m_affectedRecords = value; }
        }

		public EVTADORMsSqlNonQuery()
		{
		}
	}

}
