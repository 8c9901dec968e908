using System;
using EVTADOR.Threading;

namespace GarriVan
{
    /// <summary>
    /// Structure used by the observer pattern. Used to provide a central location
    /// for the currently loaded project
    /// </summary>
    public static class Registry
    {
        /// <summary>
        /// The single current project, shared by every caller of Registry.Project. It is null until
        /// RegisterProject is called and after UnregisterProject.
        /// </summary>
        private static Project m_project;
        private static object m_projectLock = new object();

        /// <summary>
        /// Event notifier to let all observers know the Project Registry is about to change
        /// </summary>
        public static event EventHandler BeforeProjectRegistered;

        /// <summary>
        /// Event notification for entities registered to be notified before a project gets registered
        /// </summary>
        /// <param name="e"></param>
        private static void OnBeforeProjectRegistered(EventArgs e)
        {
            // Raised with a null sender because the registry is static. Handlers run on the thread
            // that called RegisterProject.
            if (BeforeProjectRegistered != null)
            {
                BeforeProjectRegistered(null, e);
            }
        }

        /// <summary>
        /// Event notifier to let all observers know the Project Registry has changed to a new project
        /// </summary>
        public static event EventHandler AfterProjectRegistered;

        /// <summary>
        /// Event notification for entities registered to be notified after a project has been registered
        /// </summary>
        /// <param name="e"></param>
        private static void OnAfterProjectRegistered(EventArgs e)
        {
            if (AfterProjectRegistered != null)
            {
                AfterProjectRegistered(null, e);
            }
        }

        /// <summary>
        /// Event notifier to let all observers know the current Project is about to be unregistered
        /// </summary>
        public static event EventHandler BeforeProjectUnregistered;

        /// <summary>
        /// Event notification for entities registered to be notified before a project gets unregistered
        /// </summary>
        /// <param name="e"></param>
        private static void OnBeforeProjectUnregistered(EventArgs e)
        {
            if (BeforeProjectUnregistered != null)
            {
                BeforeProjectUnregistered(null, e);
            }
        }

        /// <summary>
        /// Event notifier to let all observers know the current Project has been unregistered
        /// </summary>
        public static event EventHandler AfterProjectUnregistered;

        /// <summary>
        /// Event notification for entities registered to be notified after a project gets unregistered
        /// </summary>
        /// <param name="e"></param>
        private static void OnAfterProjectUnregistered(EventArgs e)
        {
            if (AfterProjectUnregistered != null)
            {
                AfterProjectUnregistered(null, e);
            }
        }

        /// <summary>
        /// Registers the project to the central registry
        /// </summary>
        /// <param name="project"></param>
        public static void RegisterProject(Project project)
        {
            // Raised before the swap, so handlers reading Registry.Project still see the old
            // project.
            OnBeforeProjectRegistered(EventArgs.Empty);

            // Only the assignment is inside the lock. The events are raised outside it, so
            // handlers can read Project without contending for the lock.
            using (TimedLock.Lock(m_projectLock))
            {
                m_project = project;
            }

            // Handlers now see the new project through Registry.Project.
            OnAfterProjectRegistered(EventArgs.Empty);
        }

        /// <summary>
        /// Removes the currently registered project from the central registry
        /// </summary>
        public static void UnregisterProject()
        {
            // Handlers still see the project being removed.
            OnBeforeProjectUnregistered(EventArgs.Empty);

            using (TimedLock.Lock(m_projectLock))
            {
                // From here on Project returns null, and code that dereferences Registry.Project
                // will throw until a project is registered again.
                m_project = null;
            }

            OnAfterProjectUnregistered(EventArgs.Empty);
        }

        /// <summary>
        /// Provides thread safe access to get the current project
        /// </summary>
        public static Project Project
        {
            // The lock only guards reading the reference. The returned Project itself is not
            // protected.
            get
            {
                using (TimedLock.Lock(m_projectLock))
                {
                    return m_project;
                }
            }
        }
    }

}
