/*
 * Delivers an error message by email as a logging agent. Post stores the given settings.
 * CreateMailMessage then builds a message from EmailFrom to EmailTo, using Subject and the error
 * text as the body. SendMessage sends it through the SMTP host named by EmailServer. Post must run
 * before the two private methods, because they read the stored settings. The send outcome becomes
 * Post's return value.
 */
using System.Diagnostics;
using System.Net.Mail;

namespace EVTADOR.Logging.Agents
{
    public class EmailAgent : IAgent
    {
        public EmailAgent()
        {
        }

        #region CreateMailMessage
        private MailMessage CreateMailMessage(string errorMessage)
        {
            Debug.Assert(!(errorMessage == null),
                "errorMessage can not be null.");
            Debug.Assert(!(m_settings == null),
                "m_settings can not be null.");

            MailMessage mailMessage = new MailMessage();

            mailMessage.To.Add(m_settings.EmailTo);

            mailMessage.From = new MailAddress(m_settings.EmailFrom);

            mailMessage.Subject = m_settings.Subject;

            mailMessage.Body = errorMessage;

            return mailMessage;
        }
        #endregion

        #region SendMessage
        private bool SendMessage(MailMessage mailMessage)
        {
            Debug.Assert(!(mailMessage == null));
            Debug.Assert(!(m_settings == null), 
                "m_settings can not be null.");

            SmtpClient smtpClient = new SmtpClient();
            smtpClient.Host = m_settings.EmailServer;
            try
            {
                smtpClient.Send(mailMessage);
            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion

        #region IAgent Members

        #region Post
        public bool Post(string errorMessage, ILoggingSettings settings)
        {
            Debug.Assert(!(errorMessage == null), 
                "errorMessage can not be null.");
            Debug.Assert(!(settings == null), 
                "settings can not be null.");

            Debug.WriteLine("EmailAgent Post");

            m_settings = settings;

            return SendMessage(CreateMailMessage(errorMessage));
        }
        #endregion
        #endregion

        #region Private Members

        ILoggingSettings m_settings;

        #endregion
    }
}
