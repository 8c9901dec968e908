/*
 * Checks the script text that command nodes emit. Nodes are built with a null parent, either
 * through CommandNode.CreateCommandNode or directly, and their Emit() output is compared. The
 * cases cover one command per family, both branches of a decision, clones that must emit as their
 * originals, switches between data sources, a comma-decimal culture and setpoint values that
 * become indexes.
 */
using System;
using System.Globalization;
using System.Threading;
using GarriVan.Commands;
using NUnit.Framework;

namespace GarriVan.Tests
{
    /// <summary>
    /// A command of each family, as the toolbox creates it, emits its statement.
    /// </summary>
    [TestFixture]
    public class CommandEmitTests
    {
        /// <summary>
        /// Each case gives a command type and the start of the statement it must emit, with \r\n
        /// line breaks, as a freshly created node with default values emits it.
        /// </summary>
        [TestCase(typeof(Commands.Scale.GetScaleValueCommandNode), "if GetScaleValue(1,Primary,1,r1) = 1 then\r\nreturn;\r\nelse\r\nreturn;\r\nend if;")]
        [TestCase(typeof(Commands.Serial.WriteSerialCommandNode), "writeln(1,\"Write Serial Output\");")]
        [TestCase(typeof(Commands.Analog.SetAnalogOutCommandNode), "if SetAnalogOut(0) = SysOK then\r\n")]
        [TestCase(typeof(Commands.Pulse.GetPulseCountCommandNode), "PulseCount(2,i1);")]
        [TestCase(typeof(Commands.DigitalIO.SetDigitalOutputStateCommandNode), "SetDigitalOutputState(0,1,0);")]
        [TestCase(typeof(Commands.Math.AddReturnIntCommandNode), "I1:=0+0;")]
        [TestCase(typeof(Commands.Setpoint.SetValueCommandNode), "if SetSPValue(1,1) = SysOk then\r\n")]
        [TestCase(typeof(Commands.Storage.WriteIntegerCommandNode), "WriteInteger(1,0);")]
        [TestCase(typeof(Commands.Timers.SetDurationCommandNode), "SetTimer(1,100);")]
        [TestCase(typeof(Commands.UI.DisplayMessageCommandNode), "DisplayStatus(\"Display Message\");")]
        [TestCase(typeof(Commands.Comparison.NotEqualToCommandNode), "if(0<>0)then\r\n")]
        [TestCase(typeof(Commands.Comparison.LessThanEqualToCommandNode), "if(0<=0)then\r\n")]
        [TestCase(typeof(Commands.Conversion.IntegerToStringCommandNode), "s1 := IntegerToString(1,1);")]
        [TestCase(typeof(Commands.SystemSupport.GetSystemTimeCommandNode), "d1 := SystemTime;")]
        [TestCase(typeof(Commands.Print.PrintCommandNode), "Print(GrossFmt);")]
        [TestCase(typeof(Commands.Strings.StrCatCommandNode), "s1:=\"\"+\"\";")]
        public void CommandEmitsItsStatement(Type type, string statement)
        {
            CommandNode node = CommandNode.CreateCommandNode(type, null);

            // StartsWith only checks the prefix, so text that a node emits after its statement
            // does not fail the case.
            StringAssert.StartsWith(statement, node.Emit());
        }

        [Test]
        public void DecisionEmitsBothBranches()
        {
            // The decision's children are given the decision as their parent, and its TrueNode and
            // FalseNode are set by hand rather than left at the toolbox defaults.
            CommandNode node = new Commands.Comparison.LessThanEqualToCommandNode(null);
            node.TrueNode = new Commands.Timers.StartCommandNode(node);
            node.FalseNode = new Commands.Timers.ResetCommandNode(node);

            // The expected text puts the true child, then else, then the false child and end if,
            // and each child's statement is followed by an empty line.
            Assert.AreEqual("if(0<=0)then\r\nStartTimer(1);\r\n\r\nelse\r\nResetTimer(1);\r\n\r\nend if;\r\n\r\n", node.Emit());
        }

        [Test]
        public void CloneCopiesAnOperandTheLocalIndexSourceIgnores()
        {
            CommandNode node = new Commands.Comparison.AndCommandNode(null) { DataSourceLeft = DataSource.StoredWithLocalIndex };

            // The clone must emit exactly the same text as the original after the left operand's
            // source is switched to a stored value with a local index.
            Assert.AreEqual(node.Emit(), ((CommandNode)node.Clone()).Emit());
        }

        [Test]
        public void CloneKeepsAnIndexItsSourceAllows()
        {
            // Each node sets its index source before its index, and the clone has to carry over
            // that source together with the index value 500 or 0.
            CommandNode[] nodes =
            {
                new Commands.Print.SetPrintTextCommandNode(null) { IndexDataSource = DataSource.StoredWithStaticIndex, Index = 500 },
                new Commands.Storage.WriteRealCommandNode(null) { IndexSource = StorageIndexSource.Local, Index = 0 },
                new Commands.Storage.WriteIntegerCommandNode(null) { IndexSource = StorageIndexSource.Local, Index = 0 },
            };

            foreach (CommandNode node in nodes)
                Assert.AreEqual(node.Emit(), ((CommandNode)node.Clone()).Emit());
        }

        [TestCase(typeof(Commands.Conversion.DateTimeToDateStringCommandNode))]
        [TestCase(typeof(Commands.Conversion.DateTimeToStringCommandNode))]
        [TestCase(typeof(Commands.Conversion.DateTimeToTimeStringCommandNode))]
        [TestCase(typeof(Commands.Storage.FindDateTimeCommandNode))]
        [TestCase(typeof(Commands.Storage.WriteDateTimeCommandNode))]
        public void DateSwitchedToAnIndexAndBackStillEmits(Type type)
        {
            CommandNode node = CommandNode.CreateCommandNode(type, null);
            // The properties are set by reflection because the test receives the command only as a
            // Type. The source goes to a static index first, then back to static.
            type.GetProperty("DataSource").SetValue(node, DataSource.StoredWithStaticIndex, null);
            type.GetProperty("DataSource").SetValue(node, DataSource.Static, null);

            // After the round trip, the clone still emits a date literal wrapped in
            // StringToDateTime.
            StringAssert.Contains("StringToDateTime(\"", ((CommandNode)node.Clone()).Emit());
        }

        [Test]
        public void StrCatSwitchedToAStoredSourceEmitsAnIndex()
        {
            CommandNode node = new Commands.Strings.StrCatCommandNode(null) { DataSourceLeft = DataSource.StoredWithStaticIndex };

            // With a stored source, the left operand is emitted as storedstrings[1] in place of
            // the empty string literal.
            StringAssert.StartsWith("s1:=storedstrings[1]+\"\";", node.Emit());
        }

        [Test]
        public void CommaDecimalCultureKeepsTheScriptsDecimalPoint()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator. The finally block restores the saved
            // culture so that later tests are not affected.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var node = new Commands.Math.AbsCommandNode(null) { Operand = "1.5" };

                // Even under de-DE, the value 2.5 is written with a decimal point.
                StringAssert.StartsWith("s1 := RealToString(2.5,1,1);", new Commands.Conversion.RealToStringCommandNode(null) { Value = 2.5 }.Emit());
                Assert.Throws<ArgumentException>(() => new Commands.Comparison.LessThanCommandNode(null).OperandLeft = "1,5");
                // Because this assignment throws, Operand keeps the value "1.5", and the next line
                // checks exactly that.
                Assert.Throws<ArgumentException>(() => node.Operand = "1,5");
                Assert.AreEqual("R1:=Abs(1.5);\r\n\r\n", node.Emit());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Test]
        public void SetpointIndexesStayInRange()
        {
            // A value of 12.5 under a stored static index is emitted as storedreals[12].
            var value = new Commands.Setpoint.SetValueCommandNode(null) { Value = 12.5, ValueDataSource = DataSource.StoredWithStaticIndex };
            var disable = new Commands.Setpoint.DisableSPCommandNode(null) { DataSource = DataSource.Local, SetpointNumber = 500 };
            // SetpointNumber 500 is set while the source is Local, and after the switch to Static
            // the emitted setpoint is 1, as the last assertion checks.
            disable.DataSource = DataSource.Static;

            StringAssert.StartsWith("if SetSPValue(1,storedreals[12]) = SysOk then", value.Emit());
            StringAssert.StartsWith("if (DisableSP(1) = SysOk) then", disable.Emit());
        }
    }
}
