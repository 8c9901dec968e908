using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace EVTADOR.Windows.Forms.AppUpdater
{
    /// <summary>
    /// Detects, downloads and installs updates of the application it runs in. UpdateUrl names a
    /// manifest (HTTP or file URL) in the form sha256sum writes: one line per file, its SHA-256 in
    /// hex, a space, a space or '*', and its path relative to the manifest. The files themselves lie
    /// beside the manifest under those paths; they are installed into the application's folder.
    /// </summary>
    public class AppUpdater : IDisposable
    {
        #region Delegates and Events
        public delegate void UpdateCompleteEventHandler(object sender, UpdateCompleteEventArgs e);

        /// <summary>
        /// Raised when DownloadUpdate has put every differing file in place: through the
        /// SynchronizationContext of the thread that called DownloadUpdate (a Windows Forms
        /// thread), or on the download thread where that thread had none.
        /// </summary>
        public event UpdateCompleteEventHandler OnUpdateComplete;
        #endregion

        #region Class Variables
        private bool m_autoFileLoad;
        private bool m_showDefaultUI;
        private string m_updateUrl;
        private ChangeDetectionModes m_changeDetectionMode = ChangeDetectionModes.CombinedFileHash;
        private Poller m_poller;
        private Downloader m_downloader = new Downloader();
        #endregion

        #region Constructor
        public AppUpdater()
        {
            m_poller = new Poller(this);
        }
        #endregion

        #region Accessors
        /// <summary>
        /// When true, Initialize reads UpdateUrl from the appSettings key "UpdateUrl" of the
        /// application's config file, and throws ConfigFileMissingException without that file.
        /// </summary>
        public bool AutoFileLoad
        {
            get { return m_autoFileLoad; }
            set { m_autoFileLoad = value; }
        }

        /// <summary>
        /// The library shows no windows of its own; callers show their own dialogs.
        /// </summary>
        public bool ShowDefaultUI
        {
            get { return m_showDefaultUI; }
            set { m_showDefaultUI = value; }
        }

        public string UpdateUrl
        {
            get { return m_updateUrl; }
            set { m_updateUrl = value; }
        }

        public ChangeDetectionModes ChangeDetectionMode
        {
            get { return m_changeDetectionMode; }
            set { m_changeDetectionMode = value; }
        }

        public Poller Poller
        {
            get { return m_poller; }
        }

        public Downloader Downloader
        {
            get { return m_downloader; }
        }
        #endregion

        #region Public Methods
        public void Initialize()
        {
            if (m_autoFileLoad)
            {
                string configFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                if (!File.Exists(configFile))
                {
                    throw new EVTADOR.AppUpdater.ConfigFileMissingException("The application's config file is missing: " + configFile, new FileNotFoundException(null, configFile));
                }
                m_updateUrl = ConfigurationManager.AppSettings["UpdateUrl"];
            }

            if (m_poller.AutoStart)
            {
                m_poller.Start();
            }
        }

        /// <summary>
        /// Reads the manifest and returns true when the combined hash of the installed files
        /// differs from the manifest's. Throws when the manifest can't be read.
        /// </summary>
        public bool CheckForUpdates()
        {
            List<string> published = new List<string>();
            List<string> installed = new List<string>();
            foreach (KeyValuePair<string, string> file in ReadManifest())
            {
                published.Add(file.Value);
                installed.Add(HashFile(file.Key));
            }

            return CombinedHash(published) != CombinedHash(installed);
        }

        /// <summary>
        /// Starts fetching the files whose hash differs from the manifest's into the application's
        /// folder; OnUpdateComplete follows.
        /// </summary>
        public void DownloadUpdate()
        {
            SynchronizationContext context = SynchronizationContext.Current;
            m_downloader.Start(delegate { Download(context); });
        }

        public void Dispose()
        {
            m_poller.Stop();
            m_downloader.Stop();
        }
        #endregion

        #region Private Methods
        private void Download(SynchronizationContext context)
        {
            using (WebClient client = new WebClient())
            {
                foreach (KeyValuePair<string, string> file in ReadManifest())
                {
                    if (m_downloader.Stopping)
                    {
                        return;
                    }
                    if (HashFile(file.Key) == file.Value)
                    {
                        continue;
                    }

                    string target = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file.Key);
                    string download = target + ".download";
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    client.DownloadFile(new Uri(new Uri(m_updateUrl), file.Key), download);

                    // The new file takes the old one's name, so a running program keeps the file
                    // it has open.
                    File.Delete(target);
                    File.Move(download, target);
                }
            }

            if (context != null)
            {
                context.Post(delegate { RaiseUpdateComplete(); }, null);
            }
            else
            {
                RaiseUpdateComplete();
            }
        }

        private void RaiseUpdateComplete()
        {
            if (OnUpdateComplete != null)
            {
                OnUpdateComplete(this, new UpdateCompleteEventArgs());
            }
        }

        /// <summary>
        /// The manifest's entries as (path, lower-case hash) pairs, in its order.
        /// </summary>
        private List<KeyValuePair<string, string>> ReadManifest()
        {
            string manifest;
            using (WebClient client = new WebClient())
            {
                manifest = client.DownloadString(m_updateUrl);
            }

            List<KeyValuePair<string, string>> files = new List<KeyValuePair<string, string>>();
            foreach (string line in manifest.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int space = line.IndexOf(' ');
                files.Add(new KeyValuePair<string, string>(line.Substring(space + 2), line.Substring(0, space).ToLowerInvariant()));
            }
            return files;
        }

        /// <summary>
        /// The hash of an installed file, or an empty string where it is not installed.
        /// </summary>
        private static string HashFile(string path)
        {
            path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            if (!File.Exists(path))
            {
                return string.Empty;
            }
            using (FileStream stream = File.OpenRead(path))
            using (SHA256 sha = SHA256.Create())
            {
                return ToHex(sha.ComputeHash(stream));
            }
        }

        private static string CombinedHash(List<string> hashes)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return ToHex(sha.ComputeHash(Encoding.ASCII.GetBytes(string.Join("\n", hashes.ToArray()))));
            }
        }

        private static string ToHex(byte[] hash)
        {
            return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
        }
        #endregion
    }
}
