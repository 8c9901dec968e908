using System;
using System.Text;
using System.Runtime.Serialization;
using System.Security.Permissions;
using GarriVan.Commands;


namespace GarriVan
{
    /// <summary>
    /// Performs an operation when called by another section of code.
    /// </summary>
    [Serializable()]
    public class IRiteProcedure : IRiteMethod, ISerializable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the IRiteProcedure class
        /// </summary>
        /// <param name="procedureName">The name of the procedure</param>
        public IRiteProcedure(string procedureName)
            : base(procedureName)
        {
        }

        /// <summary>
        /// Deserialization Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected IRiteProcedure(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination (see StreamingContext) for this serialization.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adds nothing of its own. It uses the same keys as IRiteMethod.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Emits the associated source code
        /// </summary>
        /// <returns></returns>
        public override string Emit()
        {
            StringBuilder sbCode = new StringBuilder();

            // Unlike a handler, a procedure is always emitted, even with an empty tree. The result
            // is then a body containing only "return;".
            sbCode.AppendFormat("\r\nprocedure {0};\r\n", MethodName);
            // The same fixed locals as handlers, so command code emits the same way in both.
            sbCode.Append("s1 : string;\r\n");
            sbCode.Append("i1 : integer;\r\n");
            sbCode.Append("r1 : real;\r\n");
            sbCode.Append("d1 : datetime;\r\n");
            sbCode.Append("loopCounter : integer;\r\n");
            sbCode.Append("begin\r\n");

            // The tree's root node emits the whole command body.
            if (this.m_commandTree.Root != null)
            {
                sbCode.Append(((Commands.CommandNode)m_commandTree.Root).Emit());
            }

            sbCode.Append("return;\r\n");
            sbCode.Append("end;\r\n");

            return sbCode.ToString();
        }
        #endregion
    }
}
