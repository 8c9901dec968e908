/*
 * Exception type whose constructors all forward to Exception, including the serialization
 * constructor that lets this Serializable exception be deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace GarriVan.Exceptions
{
   [Serializable]
   public class CodeGenException : Exception, ISerializable
   {
      public CodeGenException() : base() {}
      public CodeGenException(string message) : base(message) {}
      public CodeGenException(string message, Exception e) : base(message, e) {}
      protected CodeGenException(SerializationInfo info, StreamingContext context) : base(info, context) {}
   }
}
