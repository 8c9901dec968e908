/*
 * Subtype of CodeGenException, so handlers catching CodeGenException also catch it; each
 * constructor forwards, including the protected one used during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace GarriVan.Exceptions
{
   [Serializable]
   public class GarriVanFileException : CodeGenException
   {
      public GarriVanFileException() : base () {}
      public GarriVanFileException(string message) : base(message) {}
      public GarriVanFileException(string message, Exception e) : base(message, e) {}
      protected GarriVanFileException(SerializationInfo info, StreamingContext context) : base(info, context) {}
   }
}
