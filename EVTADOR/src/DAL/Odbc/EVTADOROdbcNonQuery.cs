/*
 * Concrete affected-record holder whose count starts at zero and changes only when AffectedRecords
 * is assigned.
 */
namespace EVTADOR.DAL.Odbc
{
    public class EVTADOROdbcNonQuery : EVTADOR.DAL.Abstracts.EVTADORNonQuery
    {
        public override int AffectedRecords
        {
            get
            {
                return m_affectedRecords;
            }
            set
            {
                m_affectedRecords = value;
            }
        }
        private int m_affectedRecords;
        public EVTADOROdbcNonQuery() {
        }
    }
}
