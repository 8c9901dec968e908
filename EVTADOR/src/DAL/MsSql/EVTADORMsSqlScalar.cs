/*
 * Holds the single value a scalar query returns, exposed through ReturnedScalar for the abstract
 * EVTADORScalar type.
 */
using System.Data.SqlClient;
using EVTADOR.DAL;
using EVTADOR.DAL.Abstracts;


namespace EVTADOR.DAL.MsSql
{
	/// <summary>
	/// Summary description for EVTADORMsSqlScalar.
	/// </summary>
    public class EVTADORMsSqlScalar : EVTADORScalar
	{

        private object  m_returnedScalar;

		public EVTADORMsSqlScalar()
		{
            // Starts as a plain placeholder object rather than null, so ReturnedScalar is non-null
            // until a caller sets it.
            if (m_returnedScalar == null)
            {
                m_returnedScalar = new object();
            }

		}

        /// <summary>
        /// Property: ReturnedScalar
        /// Scalar value returned.
        /// </summary>
        public override object ReturnedScalar
        {
            get { return m_returnedScalar; }
            set { m_returnedScalar = value; }
        }

	}

}
