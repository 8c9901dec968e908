using System;
using System.Collections.Specialized;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

namespace GarriVan.UI
{
	/// <summary>
	/// Keeps track of the recently used files list.
	/// Like the recently used document list? This is the guy to talk to.
	/// Wanna know the recently used files and add a new one to it? "he's the guy for. Just the guy for that."
	/// This class is a singleton.
	/// </summary>
	public class RecentFileList
	{
		/// <summary>
		/// Guards the lazy creation in GetInstance. It is unnamed, so it only coordinates threads
		/// within this process. It must be released on the thread that acquired it.
		/// </summary>
		private static Mutex m_mutex = new Mutex();

		// Settings file names
		private const string DEFAULT_CONFIG_FILE = "mrulist.dat";
		/// <summary>
		/// The list keeps at most this many entries, in memory and in the file.
		/// </summary>
		private const int NUMBER_OF_FILES_IN_LIST = 4;

		/// <summary>
		/// This class is a singleton.
		/// </summary>
		private static RecentFileList m_sharedInstance;

		/// <summary>
		/// The list of recently used filenames.
		/// </summary>
		private System.Collections.Generic.List<String> m_fileList;


		/// <summary>
		/// protected constructor.
		/// </summary>
		protected RecentFileList() 
		{
			// Create the folder to store the files if neccessary.

			if (Directory.Exists(Path.GetDirectoryName(FullFilePath)) == false)
			{
				// A failure here is only logged. LoadList then finds no file and starts empty, and
				// each later save logs its own failure.
				try 
				{
					Directory.CreateDirectory(Path.GetDirectoryName(FullFilePath));

				} 
				catch (Exception ex) 
				{
					App.TraceSource.TraceEvent(TraceEventType.Warning, (int)TraceDataType.ExceptionCaught, ex.ToString());
				}
			}

			// Load the list from an XML file.

			LoadList();
		}


		/// <summary>
		/// Gets an instance of this class.
		/// This class is a singleton.
		/// </summary>
		/// <returns>An instance of this class</returns>
		public static RecentFileList GetInstance() 
		{
			m_mutex.WaitOne();

			// This check runs inside the mutex, so two threads calling for the first time still
			// get one shared instance.
			if (m_sharedInstance == null) 
			{
				m_sharedInstance = new RecentFileList();
			}

			m_mutex.ReleaseMutex();

			return m_sharedInstance;
		}


		/// <summary>
		/// Loads the list of filenames from the archive file in the applcation
		/// data directory.
		/// </summary>
		private void LoadList()
		{
			// If the settings file does not exist then exit the method now.

			if(File.Exists(FullFilePath) == false)
			{
				// Create a new list to be used if this is the first time the settings file has
				// been opened. Because the settings file hasn't been read in yet we need to
				// simply create a new list at this point.

				m_fileList = new System.Collections.Generic.List<String>();
			
				// On first run the file is absent. It is created by the first SaveList.
				return;
			}

			try
			{
				using(Stream stream = File.Open(FullFilePath, FileMode.Open, FileAccess.Read))
				{
                    // Read the list of filenames from the settings file

                    XmlReaderSettings settings = new XmlReaderSettings();
                    // DTDs are refused and no resolver is set, so the reader never processes a DTD
                    // or fetches external resources named in the file.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;

                    using(XmlReader reader = XmlReader.Create(stream, settings))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(System.Collections.Generic.List<String>));

                        m_fileList = (System.Collections.Generic.List<String>)serializer.Deserialize(reader);
                    }
                }
			}
			catch(Exception ex)
			{
				// Any read or parse failure, including a corrupt file, falls back to an empty
				// list. The bad file is overwritten at the next save.
				App.TraceSource.TraceEvent(TraceEventType.Warning, (int)TraceDataType.ExceptionCaught, ex.ToString());
				
				// If an exception was thrown then there was a problem in the settings file.
				// To recover from this problem we just return a new blank file so the
				// application can continue.

				m_fileList = new System.Collections.Generic.List<String>();
			}
		}


		/// <summary>
		/// Saves the list of filenames to an XML file.
		/// </summary>
		private void SaveList()
		{
            System.Collections.Generic.List<string> fileList = new System.Collections.Generic.List<string>();

            // Newest entries sit at index 0. For example, with 6 entries, items 0 to 3 are saved.
            // With 0 entries, GetRange(0, 0) saves an empty list.
            fileList.AddRange(m_fileList.GetRange(0, Math.Min(NUMBER_OF_FILES_IN_LIST, m_fileList.Count)));

			try
			{
				// FileMode.Create truncates the file, so a shorter list leaves no trailing XML.
				using(Stream stream = File.Open(FullFilePath, FileMode.Create, FileAccess.ReadWrite))
				{
                    // Serialize the list to the settings file

                    XmlSerializer serializer = new XmlSerializer(typeof(System.Collections.Generic.List<string>));

                    serializer.Serialize(stream, fileList);
                }
			}
			catch(Exception ex)
			{
				// The failure is only logged. The in-memory list has still changed, and
				// ListChanged is still raised.
				App.TraceSource.TraceEvent(TraceEventType.Warning, (int)TraceDataType.ExceptionCaught, ex.ToString());
			}
		}
		

		public event EventHandler ListChanged;

		protected void OnListChanged(EventArgs e) 
		{
			if (ListChanged != null) 
			{
				ListChanged(this, e);
			}
		}


		/// <summary>
		/// Adds a new filename to the list.
		/// </summary>
		/// <param name="filename">filename to add to list</param>
		public void AddFilename(string filename) 
		{
			// A null filename throws here. Trimming first lets " a.geo" and "a.geo" match.
			string fileToInsert = filename.Trim();
			// This drops any earlier copy so the name appears once, at the front. RemoveFilename
			// also saves and raises ListChanged, so each add saves twice and raises the event
			// twice.
			RemoveFilename(fileToInsert);

			m_fileList.Insert(0, fileToInsert);
			if (m_fileList.Count > NUMBER_OF_FILES_IN_LIST)
			{
				m_fileList.RemoveAt(NUMBER_OF_FILES_IN_LIST);
			}

			SaveList();

			OnListChanged(EventArgs.Empty);
		}


		/// <summary>
		/// Removes a filename from the list.
		/// </summary>
		/// <param name="filename">filename to remove from list</param>
		public void RemoveFilename(string filename) 
		{
			int index = -1;

			for (int i = 0; i < m_fileList.Count; i++) 
			{
				// The comparison ignores case. Only the first match is removed.
				if (String.Compare(filename, m_fileList[i].ToString(), true) == 0) 
				{
					index = i;
					break;
				}
			}

			if (index != -1) 
			{
				m_fileList.RemoveAt(index);
			}

			// This runs even when nothing matched.
			SaveList();

			OnListChanged(EventArgs.Empty);
		}


		/// <summary>
		/// Gets the file list.
		/// </summary>
		/// <returns>A StringCollection that contains only filenames in the list.</returns>
		public StringCollection GetFileList() 
		{
			StringCollection stringList = new StringCollection();

            foreach (object file in m_fileList)
            {
                stringList.Add(file.ToString().Trim());
            }

			return stringList;
		}


		/// <summary>
		/// Gets the maximum number of files in the list.
		/// </summary>
		public static int MaxNumberOfFiles 
		{
			get 
			{
				return NUMBER_OF_FILES_IN_LIST;
			}
		}


		/// <summary>
		/// Gets the full file path and name of the file that stores the list.
		/// </summary>
		private string FullFilePath
		{
			get 
			{
                // The path is LocalApplicationData\CompanyName\ProductName\mrulist.dat, so each
                // Windows user has a separate list.
                return System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Application.CompanyName), Application.ProductName), DEFAULT_CONFIG_FILE);
			}
		}
	}
}
