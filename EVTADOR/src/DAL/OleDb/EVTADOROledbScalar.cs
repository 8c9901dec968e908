/*
 * Concrete scalar holder initialised with a new plain object instead of null, keeping
 * ReturnedScalar non-null until a caller assigns another value.
 */
namespace EVTADOR.DAL.OleDb
{
    public class EVTADOROledbScalar: EVTADOR.DAL.Abstracts.EVTADORScalar
    {
        public EVTADOROledbScalar()
        {
            if (m_returnedScalar == null)
            {
                m_returnedScalar = new object();
            }
        }
        public override object ReturnedScalar
        {
            get { return m_returnedScalar; }
            set { m_returnedScalar = value; }
        }
        private object m_returnedScalar;
    }
}
