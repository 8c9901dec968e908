/*
 * Holds a description, a due date and a percent-complete value that serialize under fixed keys,
 * and tracks whether they changed since they were last written. Every setter marks the object
 * dirty, and GetObjectData clears the flag. Deserialization leaves the object clean only when all
 * three values were read. Values that fail to load keep their defaults.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace GarriVan
{
   [Serializable]
   public class Task : ISerializable
   {

      private string m_description;
      private DateTime m_dueDate;
      private int m_completed;

      /// <summary>
      /// True when the values differ from those last written by GetObjectData or last fully read
      /// during deserialization.
      /// </summary>
      private bool m_isDirty;

      public Task()
      {
         this.LoadDefaults();
         m_isDirty = true;
      }

      protected Task(SerializationInfo info, StreamingContext context)
      {
         // Defaults go in first, so a field that fails to load still holds a valid value.
         this.LoadDefaults();
         bool loadedAll = true;

         try
         {
            this.Description = info.GetString("m_description");
         }
         catch (Exception)
         {
            // Fields that were not serialized correctly fall back to their defaults.
            loadedAll = false;
         }

         try
         {
            this.DueDate = info.GetDateTime("m_dueDate");
         }
         catch (Exception)
         {
            loadedAll = false;
         }

         try
         {
            this.Completed = info.GetInt32("m_completed");
         }
         catch (Exception)
         {
            loadedAll = false;
         }

         // The setters above have already set the flag, so it is reset here from the load result.
         m_isDirty = !loadedAll;
      }

      private void LoadDefaults()
      {
         this.Description = "";
         this.DueDate = DateTime.MinValue;
         this.Completed = 0;
      }

      [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
      public void GetObjectData(SerializationInfo info, StreamingContext context)
      {
         info.AddValue("m_description", this.Description);
         info.AddValue("m_dueDate", this.DueDate);
         info.AddValue("m_completed", this.Completed);

         // Writing the values counts as saving them, so the object is now clean.
         m_isDirty = false;
      }

      public string Description
      {
         get
         {
            return m_description;
         }

         set
         {
            m_description = value;
            m_isDirty = true;
         }
      }
      
      public DateTime DueDate
      {
         get
         {
            return m_dueDate;
         }

         set
         {
            m_dueDate = value;
            m_isDirty = true;
         }
      }

      public int Completed
      {
         get
         {
            return m_completed;
         }

         set
         {
            // Clamps the value to the range 0 to 100; for example, 150 stores 100 and -5 stores 0.
            if (value < 0)
            {
               value = 0;
            }
            else if (value > 100)
            {
               value = 100;
            }

            m_completed = value;
            m_isDirty = true;
         }
      }

      public bool IsDirty
      {
         get
         {
            return m_isDirty;
         }
      }

   }
}
