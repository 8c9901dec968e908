/*
 * Carries one database command together with the options and results of running it: the caller's
 * role, whether to use a transaction, whether to fetch the generated identity, and any exception
 * raised. Only code in the same assembly can create one, through the internal constructor.
 */
using System;

namespace EVTADOR.DAL
{
	public class EVTADORRequest
	{
		public UserRole Role
		{
			get
			{
				return m_userRole;
			}
			set
			{
				m_userRole = value;
			}
		}

		public System.Data.IDbCommand Command
		{
			get
			{
				return m_command;
			}
		}

		public bool Transactional
		{
			get
			{
				return m_transactional;
			}
			set
			{
				m_transactional = value;
			}
		}

		public Exception Exception
		{
			get
			{
				return m_exception;
			}
			set
			{
				m_exception = value;
			}
		}

		public bool GetIdentity
		{
			get
			{
				return m_getIdentity;
			}
			set
			{
				m_getIdentity = value;
			}
		}

		public int Identity
		{
			get
			{
				return m_identity;
			}
			set
			{
				m_identity = value;
			}
		}


		private EVTADORRequest ()
		{
		}

		/// <summary>
		/// Defaults are the External role, no transaction, no identity fetch and no exception,
		/// while Identity keeps its field value of -1 until it is set.
		/// </summary>
		internal EVTADORRequest ( System.Data.IDbCommand command )
		{
			m_userRole = UserRole.External;
			m_transactional = false;
			m_exception = null;
			m_getIdentity = false;
			m_command = command;
		}

		private UserRole m_userRole;
		private bool m_transactional;
		private Exception m_exception;
		private bool m_getIdentity;
		private int m_identity = -1;
		private System.Data.IDbCommand m_command;
	}
}
