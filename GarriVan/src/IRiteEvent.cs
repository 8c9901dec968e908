using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using System.Security.Permissions;


namespace GarriVan
{
    /// <summary>
    /// Performs an operation when the event associated with the event handler occurs.
    /// </summary>
    [Serializable()]
    public class IRiteEvent : IRiteMethod, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the IRiteEvent class
        /// </summary>
        /// <param name="eventName">The name of the event method</param>
        public IRiteEvent(string eventName)
            : base(eventName)
        {
        }

        /// <summary>
        /// Deserialization Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected IRiteEvent(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination (see StreamingContext) for this serialization.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adds nothing of its own. It uses the same keys as IRiteMethod, so the base
            // deserialization constructor can read them back.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Gets the associated source code
        /// </summary>
        /// <returns>The associated source code</returns>
        public override string Emit()
        {
            StringBuilder sbCode = new StringBuilder();

            // A handler with an empty command tree emits nothing at all, so it is left out of the
            // generated program.
            if (this.m_commandTree.Root != null)
            {
                sbCode.AppendFormat("\r\nhandler {0};\r\n", MethodName);
                // These locals are declared in every handler whether or not the emitted commands
                // use them.
                sbCode.Append("s1 : string;\r\n");
                sbCode.Append("i1 : integer;\r\n");
                sbCode.Append("r1 : real;\r\n");
                sbCode.Append("d1 : datetime;\r\n");
                sbCode.Append("loopCounter : integer;\r\n");
                sbCode.Append("begin\r\n");

                // Matches names that start with "Cmd" and end with "Handler". Only those handlers
                // get EventString copied into s1 before their commands.
                Regex regExp = new Regex(@"^Cmd.*Handler$", RegexOptions.Singleline);
                if (regExp.IsMatch(this.MethodName))
                {
                    sbCode.Append("s1 := EventString;\r\n");
                }

                sbCode.Append(((Commands.CommandNode)m_commandTree.Root).Emit());
                // Every handler ends with an explicit return before end.
                sbCode.Append("return;\r\n");
                sbCode.Append("end;\r\n");
            }

            return sbCode.ToString();
        }
    }
}
