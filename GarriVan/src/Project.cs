/*
 * Holds one project in memory: a name-keyed table of events and procedures, a task list, version
 * and device settings, four serial port terminators and notes, plus flags for whether it has ever
 * been saved or opened and whether anything has changed. Property setters and RemoveMethod mark
 * the project changed, WriteFile and OpenFile clear that flag, and IsDirty also asks each method
 * and task. Saving serializes the fields in a fixed sequence into one binary stream, and opening
 * reads them back in that same sequence through a binder that limits which types may be created.
 * Adding, removing or loading methods raises list-change events, and the Emit methods join each
 * method's generated text.
 */
using System;

using System.Text;

using GarriVan.DataStructures;
using GarriVan.Commands.SystemSupport;
using GarriVan.Exceptions;
using GarriVan.Properties;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace GarriVan {
   public class Project 
   {
      private string m_projectName;
      private int m_majorVersion;
      private int m_minorVersion;
      private int m_buildNumber;
      private bool m_autoIncrementBuildNumber;
      private TargetDevice m_targetDevice;
      private string m_projectNotes;

      /// <summary>
      /// True until the project has been written to or read from a file; Save refuses to run while
      /// it is set.
      /// </summary>
      private bool m_isNew;
      /// <summary>
      /// Covers only the project's own settings; IsDirty also checks methods and tasks.
      /// </summary>
      private bool m_isDirty;
      private string m_filename;
      /// <summary>
      /// Events and procedures share one table keyed by name, so an event and a procedure can't
      /// share a name; keys use the default, case-sensitive string comparison.
      /// </summary>
      private Dictionary<string, IRiteMethod> m_methods;
      private List<Task> m_tasks;
      /// <summary>
      /// Indexes 0 to 3 hold ports 1 to 4; opening a file replaces the whole array with the one
      /// read from the stream.
      /// </summary>
      private PortTerminator[] m_portTerminators = new PortTerminator[4];

      /// <summary>
      /// A new project has no filename, so only SaveAs can write it; it starts unchanged, with no
      /// methods or tasks.
      /// </summary>
      public Project()
      {
         m_projectName = "NewProject";
         m_majorVersion = 1;
         m_minorVersion = 0;
         m_buildNumber = 0;
         m_autoIncrementBuildNumber = false;
         m_targetDevice = TargetDevice.Device820;
         m_projectNotes = "";

         for (int i = 0; i < m_portTerminators.Length; i++)
         {
            m_portTerminators[i] = PortTerminator.CRLF;
         }

         m_isNew = true;
         m_isDirty = false;
         m_filename = "";

         m_methods = new Dictionary<string,IRiteMethod>();
         m_tasks = new List<Task>();
      }

      /// <summary>
      /// Writes the whole project to m_filename, replacing any existing file. The values are
      /// consecutive serialized objects in one stream, so OpenFile must read them in exactly this
      /// order and with the same types; a new field has to be appended in both methods. The flags
      /// are cleared only once the stream has closed without error.
      /// </summary>
      private void WriteFile()
      {
         // A blank or whitespace-only filename stops the write before any file is touched.
         if (Filename.Trim().Length == 0)
         {
            throw new GarriVanFileException(Resources.FileSaveException_NoFilename);
         }

         FileStream fs = null;

         try
         {
            fs = File.Open(m_filename, FileMode.Create, FileAccess.ReadWrite);
            BinaryFormatter formatter = new BinaryFormatter();

            // Simple style records assembly names without version details, so a file can be read
            // by a build with a different assembly version.
            formatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
            
            // Methods and tasks go first and the notes last; OpenFile relies on the notes being
            // last so a stream that ends before them still loads.
            formatter.Serialize(fs, m_methods);
            formatter.Serialize(fs, m_tasks);

            formatter.Serialize(fs, m_projectName);
            formatter.Serialize(fs, m_majorVersion);
            formatter.Serialize(fs, m_minorVersion);
            formatter.Serialize(fs, m_buildNumber);
            formatter.Serialize(fs, m_autoIncrementBuildNumber);
            formatter.Serialize(fs, m_targetDevice);
            formatter.Serialize(fs, m_portTerminators);
            formatter.Serialize(fs, m_projectNotes);
         }
         catch(Exception e)
         {
            // The failure is logged and rethrown; the dirty flags stay as they were, so the
            // project still reports unsaved changes.
            App.TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, e.ToString());
            throw e;
         }
         finally
         {
            // fs is null when File.Open itself failed, leaving nothing to close.
            if (fs != null)
            {
               fs.Close();
            }
         }

         m_isDirty = false;
         m_isNew = false;
      }

      /// <summary>
      /// Reads a file written by WriteFile, value by value in the same order. The method table and
      /// task list are held in locals and installed only after the whole read succeeds, while name,
      /// version, device and terminators are assigned as each is read. On success both list-change
      /// events fire so views can reload, and the project takes the filename and becomes saved and
      /// unchanged.
      /// </summary>
      private void OpenFile(string filename)
      {         
         Dictionary<string, IRiteMethod> methodsList = null;
         List<Task> tasks = null;
         FileStream fs = null;

         try
         {
            fs = File.Open(filename, FileMode.Open, FileAccess.Read);
            BinaryFormatter formatter = new BinaryFormatter();
            
            formatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
            // Each type named in the stream goes through ProjectFileBinder before it is created; a
            // refused type ends the open with a SerializationException.
            formatter.Binder = new ProjectFileBinder();

            methodsList = (Dictionary<string, IRiteMethod>)formatter.Deserialize(fs);
            tasks = (List<Task>)formatter.Deserialize(fs);

            m_projectName = (string)formatter.Deserialize(fs);
            m_majorVersion = (int)formatter.Deserialize(fs);
            m_minorVersion = (int)formatter.Deserialize(fs);
            m_buildNumber = (int)formatter.Deserialize(fs);
            m_autoIncrementBuildNumber = (bool)formatter.Deserialize(fs);
            m_targetDevice = (TargetDevice)formatter.Deserialize(fs);
            m_portTerminators = (PortTerminator[])formatter.Deserialize(fs);
            
            // A file that ends after the terminators has no notes value; any failure reading it is
            // swallowed and the notes become empty instead of failing the open.
            try
            {
               m_projectNotes = (string)formatter.Deserialize(fs);
            }
            catch // For legacy projects
            {
               m_projectNotes = "";
            }
         }
         catch(Exception e)
         {
            App.TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, e.ToString());
            throw e;
         }
         finally
         {
            if (fs != null)
            {
               fs.Close();
            }
         }

         // Installed only here, after the stream closed cleanly, so a failed open keeps the
         // previous methods and tasks.
         m_methods = methodsList;
         m_tasks = tasks;

         this.OnProcedureListChanged(EventArgs.Empty);
         this.OnEventListChanged(EventArgs.Empty);

         m_filename = filename;
         m_isDirty = false;
         m_isNew = false;
      }
      /// <summary>
      /// Lets a project file name only the types a project is saved with: this program's own, and
      /// the primitives, strings and generic collections that hold them. Any other type is refused
      /// before it is created.
      /// </summary>
      private sealed class ProjectFileBinder : SerializationBinder
      {
         /// <summary>
         /// Open generic definitions allowed in a file; the last is the concrete type of the
         /// default string equality comparer, which a string-keyed Dictionary stores with its
         /// entries, so without it no method table could be read.
         /// </summary>
         private static readonly Type[] s_collections = { typeof(Dictionary<,>), typeof(KeyValuePair<,>), typeof(List<>), EqualityComparer<string>.Default.GetType().GetGenericTypeDefinition() };

         /// <summary>
         /// Resolves the type from the names in the stream; one that can't be found or that
         /// IsProjectType rejects throws with the type name as message.
         /// </summary>
         public override Type BindToType(string assemblyName, string typeName)
         {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsProjectType(type))
            {
               throw new SerializationException(typeName);
            }
            return type;
         }

         /// <summary>
         /// Checks recursively: an array by its element type, a generic type by its definition and
         /// then every type argument, anything else by its origin. For example, List&lt;int&gt;
         /// passes because List&lt;&gt; is listed and int is primitive, while List&lt;object&gt;
         /// fails because object is neither primitive, string, DateTime nor from this assembly.
         /// </summary>
         private static bool IsProjectType(Type type)
         {
            if (type.IsArray)
            {
               return IsProjectType(type.GetElementType());
            }
            if (type.IsGenericType)
            {
               return Array.IndexOf(s_collections, type.GetGenericTypeDefinition()) >= 0 && Array.TrueForAll(type.GetGenericArguments(), IsProjectType);
            }
            return type.Assembly == typeof(Project).Assembly || type.IsPrimitive || type == typeof(string) || type == typeof(DateTime);
         }
      }

      #region Events

      public event EventHandler ProcedureListChanged;

      /// <summary>
      /// Raised when procedures are added, removed or loaded; skipped when nothing is subscribed.
      /// </summary>
      protected virtual void OnProcedureListChanged(EventArgs e)
      {
         if (ProcedureListChanged != null)
         {
            ProcedureListChanged(this, e);
         }
      }

      public event EventHandler EventListChanged;

      protected virtual void OnEventListChanged(EventArgs e)
      {
         if (EventListChanged != null)
         {
            EventListChanged(this, e);
         }
      }

      public event EventHandler ProjectNameChanged;

      protected virtual void OnProjectNameChanged(EventArgs e)
      {
         if (ProjectNameChanged != null)
         {
            ProjectNameChanged(this, e);
         }
      }

      /// <summary>
      /// Raised after the matching list-change event, carrying the removed name.
      /// </summary>
      public event RemovedMethodEventHandler RemovedMethod;

      protected virtual void OnRemovedMethod(RemovedMethodEventArgs e)
      {
         if (RemovedMethod != null)
         {
            RemovedMethod(this, e);
         }
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// Writes to the current filename; a project never written or opened must go through SaveAs
      /// first.
      /// </summary>
      public void Save()
      {
         if (m_isNew)
         {
            throw new GarriVanFileException(Resources.FileSaveException_NoFilename);
         }

         WriteFile();
      }

      /// <summary>
      /// The filename is replaced before writing, so it stays the new name even if WriteFile
      /// throws.
      /// </summary>
      public void SaveAs(string newFilename)
      {
         m_filename = newFilename;
         WriteFile();
      }

      public void Open(string filename)
      {
         OpenFile(filename);
      }

      /// <summary>
      /// Returns the method already stored under this name, or creates and stores an empty event
      /// and raises EventListChanged. If the name belongs to a procedure, the cast yields null
      /// instead of a new event.
      /// </summary>
      public IRiteEvent GetEvent(string eventName)
      {
         if (m_methods.ContainsKey(eventName))
         {
            return m_methods[eventName] as IRiteEvent;
         }
         else
         {
            IRiteEvent newEvent = new IRiteEvent(eventName);
            m_methods.Add(eventName, newEvent);

            this.OnEventListChanged(EventArgs.Empty);

            return newEvent;
         }
      }

      /// <summary>
      /// Mirrors GetEvent: an existing event under this name yields null, and a new procedure
      /// raises ProcedureListChanged.
      /// </summary>
      public IRiteProcedure GetProcedure(string procedureName)
      {
         if (m_methods.ContainsKey(procedureName))
         {
            return m_methods[procedureName] as IRiteProcedure;
         }
         else
         {
            IRiteProcedure newProcedure = new IRiteProcedure(procedureName);
            m_methods.Add(procedureName, newProcedure);

            this.OnProcedureListChanged(EventArgs.Empty);

            return newProcedure;
         }
      }

      /// <summary>
      /// Unknown and unrecognised types fall through to GetEvent, so only the procedure type
      /// creates a procedure.
      /// </summary>
      public IRiteMethod GetMethod(string methodName, IRiteMethod.MethodType methodType)
      {
         switch (methodType)
         {
            case IRiteMethod.MethodType.UnknownMethod:
               return GetEvent(methodName);

            case IRiteMethod.MethodType.IRiteEvent:
               return GetEvent(methodName);

            case IRiteMethod.MethodType.IRiteProcedure:
               return GetProcedure(methodName);

            default:
               return GetEvent(methodName);
         }
      }

      public bool ContainsMethod(string methodName)
      {
         return m_methods.ContainsKey(methodName);
      }

      /// <summary>
      /// Does nothing for a name not in the table. A procedure is removed only when no event's tree
      /// holds a call node naming it; that test ignores case, so a call to "startup" blocks
      /// removing "Startup" and throws CodeGenException with the table untouched. After removal the
      /// matching list-change event fires, then RemovedMethod.
      /// </summary>
      public void RemoveMethod(string methodName)
      {
         if (m_methods.ContainsKey(methodName))
         {
            IRiteMethod method = m_methods[methodName];
            if (method is IRiteProcedure)
            {
               // Check to see if any events are using this procedure, if so throw CodeGenException
               foreach (IRiteMethod riteMethod in m_methods.Values)
               {
                  if (riteMethod is IRiteEvent)
                  {
                     foreach (TreeNode node in riteMethod.TraverseTree(new PreorderTraversalStrategy()))
                     {
                        CallUserProcedureCommandNode ucpNode = node as CallUserProcedureCommandNode;
                        if (ucpNode != null && String.Compare(ucpNode.ProcedureName, methodName, true) == 0)
                        {
                           throw new CodeGenException(Resources.Exception_CanNotRemoveProcedureFromProjectAsItIsLinked);
                        }
                     }
                  }
               }
            }
            
            m_methods.Remove(methodName);
            m_isDirty = true;

            if (method is IRiteEvent)
            {
               this.OnEventListChanged(EventArgs.Empty);
            }
            else if (method is IRiteProcedure)
            {
               this.OnProcedureListChanged(EventArgs.Empty);
            }

            this.OnRemovedMethod(new RemovedMethodEventArgs(methodName));
         }
      }

      /// <summary>
      /// True both for a name not in the table and for a method whose tree has no root.
      /// </summary>
      public bool IsMethodEmpty(string methodName)
      {
         return (!m_methods.ContainsKey(methodName) ||
                 m_methods[methodName].Root == null);
      }


      /// <summary>
      /// Joins the generated text of each procedure, each followed by a newline, holding back the
      /// one named exactly "Startup" so it comes last. The test is case-sensitive, so a procedure
      /// named "startup" is emitted in table order with the others.
      /// </summary>
      public string EmitProcedures()
      {      
         StringBuilder result = new StringBuilder();

         foreach (IRiteMethod method in m_methods.Values)
         {
            if (method is IRiteProcedure && 
                String.Compare(method.MethodName, "Startup", false) != 0)
            {
               result.Append(method.Emit());
               result.Append(Environment.NewLine);
            }
         }
  
         if (ContainsMethod("Startup"))
         {
            IRiteProcedure procedure = this.GetProcedure("Startup");
            result.Append(procedure.Emit());
            result.Append(Environment.NewLine);
         }

         return result.ToString();
      }

      /// <summary>
      /// Same joining for events only, in the order the table enumerates them.
      /// </summary>
      public string EmitEventHandlers()
      {
         StringBuilder result = new StringBuilder();

         foreach (IRiteMethod method in m_methods.Values)
         {
            if (method is IRiteEvent)
            {
               result.Append(method.Emit());
               result.Append(Environment.NewLine);
            }
         }

         return result.ToString();
      }

      /// <summary>
      /// Names come from each method's MethodName rather than from the table key.
      /// </summary>
      public List<string> GetEventList()
      {
         List<string> results = new List<string>();
         
         foreach (IRiteMethod method in m_methods.Values)
         {
            if (method is IRiteEvent)
            {
               results.Add(method.MethodName);
            }
         }

         return results;
      }

      public List<string> GetProcedureList()
      {
         List<string> results = new List<string>();

         foreach (IRiteMethod method in m_methods.Values)
         {
            if (method is IRiteProcedure)
            {
               results.Add(method.MethodName);
            }
         }

         return results;
      }

      #endregion

      #region Properties

      [DefaultValue("")]
      [LocalizedDescription("Project_ProjectName")]
      [Category("Design")]
      public string ProjectName
      {
         get
         {
            return m_projectName;
         }

         // An identical name (case-sensitive) is ignored without checking the pattern or raising
         // events. Otherwise it must start with a letter or underscore followed by 1 to 255 word
         // characters or spaces: "Pump Control" passes, "A" fails for lacking a second character,
         // "2nd" fails on its first. A null value reaches Regex.IsMatch, which throws
         // ArgumentNullException.
         set
         {
            if (String.Compare(m_projectName, value, false) != 0)
            {
               if (Regex.IsMatch(value, @"^[a-zA-Z_][\w\x20]{1,255}$"))
               {
                  m_projectName = value;
                  m_isDirty = true;

                  this.OnProjectNameChanged(EventArgs.Empty);
               }
               else
               {
                  throw new ArgumentException("Please enter a project name starting with a letter followed by up to 255 characters.");                  
               }
            }
         }
      }

      [Browsable(false)]
      public string CleanedProjectName
      {
         // Keeps only letters and digits, dropping underscores and spaces too: "Pump_Control 2"
         // becomes "PumpControl2", and a name of underscores alone becomes empty.
         get
         {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < m_projectName.Length; i++)
            {
               if (Char.IsLetterOrDigit(m_projectName[i]))
               {
                  sb.Append(m_projectName[i]);
               }
            }

            return sb.ToString();
         }
      }

      [DefaultValue(1)]
      [LocalizedDescription("Project_MajorVersion")]
      [Category("Version")]
      public int MajorVersion
      {
         get
         {
            return m_majorVersion;
         }

         // Any int is stored without range checks; the project is marked changed only when the
         // value differs, as in the other version setters.
         set
         {
            if (m_majorVersion != value)
            {
               m_majorVersion = value;
               m_isDirty = true;
            }
         }
      }

      [DefaultValue(0)]
      [LocalizedDescription("Project_MinorVersion")]
      [Category("Version")]
      public int MinorVersion
      {
         get
         {
            return m_minorVersion;
         }

         set
         {
            if (m_minorVersion != value)
            {
               m_minorVersion = value;
               m_isDirty = true;
            }
         }
      }

      [DefaultValue(0)]
      [LocalizedDescription("Project_BuildNumber")]
      [Category("Version")]
      public int BuildNumber
      {
         get
         {
            return m_buildNumber;
         }

         set
         {
            if (m_buildNumber != value)
            {
               m_buildNumber = value;
               m_isDirty = true;
            }
         }
      }

      [DefaultValue(false)]
      [LocalizedDescription("Project_AutoIncrementBuildNumber")]
      [Category("Design")]
      public bool AutoIncrementBuildNumber
      {
         get
         {
            return m_autoIncrementBuildNumber;
         }

         set
         {
            if (m_autoIncrementBuildNumber != value)
            {
               m_autoIncrementBuildNumber = value;
               m_isDirty = true;
            }
         }
      }

      [DefaultValue(TargetDevice.Device820)]
      [LocalizedDescription("Project_TargetDevice")]
      [Category("Design")]
      public TargetDevice TargetDevice
      {
         get
         {
            return m_targetDevice;
         }

         set
         {
            if (m_targetDevice != value)
            {
               m_targetDevice = value;
               m_isDirty = true;
            }
         }
      }

      [Browsable(false)]
      public bool IsNew
      {
         get
         {
            return m_isNew;
         }
      }

      [Browsable(false)]
      public bool IsDirty
      {
         // Stops at the first flag set, so a change inside any method or task counts as unsaved
         // even though no setter here saw it.
         get
         {
            if (m_isDirty) return true;

            foreach (IRiteMethod method in m_methods.Values)
            {
               if (method.IsDirty)
               {
                  return true;
               }
            }

            foreach (Task t in this.Tasks)
            {
               if (t.IsDirty)
               {
                  return true;
               }
            }

            return false;
         }
      }

      [DefaultValue("")]
      [LocalizedDescription("Project_Filename")]
      [Category("Misc")]
      public string Filename
      {
         // Empty for a new project; it changes only through SaveAs or a successful open.
         get
         {
            return m_filename;
         }
      }

      [Browsable(false)]
      public List<Task> Tasks
      {
         // Returns the list itself, so callers can add or remove tasks directly; that sets no flag
         // here, though IsDirty still sees tasks that report themselves changed.
         get
         {
            return m_tasks;
         }
      }

      [DefaultValue("CR")]
      [LocalizedDescription("Project_Port1Terminator")]
      [Category("Serial")]
      public PortTerminator Port1Terminator
      {
         // Maps to index 0; unlike the version setters, assigning the same value still marks the
         // project changed. Ports 2 to 4 use indexes 1 to 3 the same way.
         get
         {
            return m_portTerminators[0];
         }

         set
         {
            m_portTerminators[0] = value;
            m_isDirty = true;
         }
      }

      [DefaultValue("CR")]
      [LocalizedDescription("Project_Port2Terminator")]
      [Category("Serial")]
      public PortTerminator Port2Terminator
      {
         get
         {
            return m_portTerminators[1];
         }

         set
         {
            m_portTerminators[1] = value;
            m_isDirty = true;
         }
      }

      [DefaultValue("CR")]
      [LocalizedDescription("Project_Port3Terminator")]
      [Category("Serial")]
      public PortTerminator Port3Terminator
      {
         get
         {
            return m_portTerminators[2];
         }

         set
         {
            m_portTerminators[2] = value;
            m_isDirty = true;
         }
      }

      [DefaultValue("CR")]
      [LocalizedDescription("Project_Port4Terminator")]
      [Category("Serial")]
      public PortTerminator Port4Terminator
      {
         get
         {
            return m_portTerminators[3];
         }

         set
         {
            m_portTerminators[3] = value;
            m_isDirty = true;
         }
      }

      [Browsable(false)]
      public string ProjectNotes
      {
         get
         {
            return m_projectNotes;
         }

         set
         {
            m_projectNotes = value;
            m_isDirty = true;
         }
      }

      #endregion

   }
}
