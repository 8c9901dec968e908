/*
 * Keeps one shared manager that places registered forms and saves their positions when they close.
 * GetInstance creates the instance lazily while holding a static mutex. RegisterForm hooks the
 * form's Closing event, tracks the form, and restores a saved position through FormPos, or centers
 * the form if none is restored. On closing, the handler saves the position, removes the form from
 * the list and unhooks itself.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace EVTADOR.Windows.Forms
{
    public class FormPosManager
    {
        private FormPosManager()
        {
            m_forms = new List<Form>();
        }

        #region GetInstance
        static private FormPosManager m_sharedInstance;
        static public FormPosManager GetInstance()
        {
            m_mutex.WaitOne();
            if (m_sharedInstance == null)
            {
                m_sharedInstance = new FormPosManager();
            }
            m_mutex.ReleaseMutex();
            return m_sharedInstance;
        }
        #endregion

        #region form_Closing
        private void form_Closing(object sender, CancelEventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                FormPos.SaveForm(sender as Form);
                m_forms.Remove(form);
                // Detaching the handler means a form registered again later is not saved twice on
                // one close.
                form.Closing -= new CancelEventHandler(form_Closing);
            }
        }
        #endregion

        #region RegisterForm
        public void RegisterForm(Form form)
        {
            // Manual placement keeps the restored or centered location from being overridden by
            // the default start position.
            form.StartPosition = FormStartPosition.Manual;
            form.Closing += new CancelEventHandler(form_Closing);

            m_forms.Add(form);

            if (!FormPos.RestoreForm(form))
            {
                FormPos.CenterForm(form, true);
            }
        }
        #endregion

        #region Private Members

        static Mutex m_mutex = new Mutex();

        static List<Form> m_forms;
        #endregion
    }
}
