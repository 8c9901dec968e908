/*
 * Tests the updater end to end against an update source reached by a file URL. SetUp creates a
 * fresh temporary source folder and sets the installed copy's path in the test's base directory,
 * each test builds its updater through CreateUpdater, and TearDown deletes both. One test
 * publishes a newer file with a hash manifest and expects a reported update, a completion event
 * and a replaced installed copy; the other expects a WebException for a missing manifest.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using NUnit.Framework;

namespace EVTADOR.Windows.Forms.AppUpdater.Tests
{
    /// <summary>
    /// The update check and download as the updater program drives them, against an update
    /// source in a temporary folder reached by a file URL.
    /// </summary>
    [TestFixture]
    public class AppUpdaterTests
    {
        private const string FileName = "AppUpdaterTests.txt";
        private string m_source;
        private string m_installed;

        [SetUp]
        public void SetUp()
        {
            // A GUID-named folder keeps each run's source apart, so TearDown can delete it
            // recursively.
            m_source = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(m_source);
            m_installed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
        }

        [TearDown]
        public void TearDown()
        {
            Directory.Delete(m_source, true);
            File.Delete(m_installed);
        }

        private AppUpdater CreateUpdater(string manifest)
        {
            AppUpdater updater = new AppUpdater();
            updater.AutoFileLoad = false;
            // Uri turns the local path into a file URL, so the updater reads the manifest through
            // a URL rather than a plain path.
            updater.UpdateUrl = new Uri(Path.Combine(m_source, manifest)).AbsoluteUri;
            updater.ChangeDetectionMode = ChangeDetectionModes.CombinedFileHash;
            updater.Initialize();
            return updater;
        }

        [Test]
        public void TestCheckAndDownload()
        {
            File.WriteAllText(m_installed, "version 1");
            string published = Path.Combine(m_source, FileName);
            File.WriteAllText(published, "version 2");
            using (SHA256 sha = SHA256.Create())
            {
                // BitConverter gives dash-separated hex pairs; removing the dashes leaves the 64
                // hex digits of the SHA-256 hash.
                string hash = BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(published))).Replace("-", "");
                // Each manifest line is the hash, two spaces, then the file name.
                File.WriteAllText(Path.Combine(m_source, "manifest.txt"), hash + "  " + FileName + "\n");
            }

            using (AppUpdater updater = CreateUpdater("manifest.txt"))
            using (ManualResetEvent complete = new ManualResetEvent(false))
            {
                Assert.IsTrue(updater.CheckForUpdates());

                // The handler is attached before DownloadUpdate so a completion raised during that
                // call is not missed; WaitOne then allows up to 10 seconds.
                updater.OnUpdateComplete += delegate { complete.Set(); };
                updater.DownloadUpdate();
                Assert.IsTrue(complete.WaitOne(10000));
                Assert.AreEqual("version 2", File.ReadAllText(m_installed));
                // The installed copy now holds the published content, so a second check is
                // expected to find no update.
                Assert.IsFalse(updater.CheckForUpdates());
            }
        }

        [Test]
        public void TestCheckWithUnreachableSource()
        {
            using (AppUpdater updater = CreateUpdater("missing.txt"))
            {
                Assert.Throws<WebException>(delegate { updater.CheckForUpdates(); });
            }
        }
    }
}
