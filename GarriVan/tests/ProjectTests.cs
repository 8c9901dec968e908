/*
 * Tests that a project saved and opened again is unchanged, that a date command reads the same
 * under another culture, that a file holding a foreign serialized type is refused before that type
 * is built, and that the generator fills the indicator program template. SetUp builds and
 * registers a fresh project for each test, and TearDown unregisters it, so no test sees another's
 * project.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GarriVan.Commands.Conversion;
using GarriVan.Commands.SystemSupport;
using GarriVan.Commands.UI;
using GarriVan.DataStructures;
using NUnit.Framework;

namespace GarriVan.Tests
{
    /// <summary>
    /// A project is saved and opened again, and generated into the indicator program.
    /// </summary>
    [TestFixture]
    public class ProjectTests
    {
        private Project m_project;

        /// <summary>
        /// Two procedures (Startup first), a handler that calls one of them and an empty handler.
        /// </summary>
        [SetUp]
        public void SetUp()
        {
            m_project = new Project { ProjectName = "Scale Demo", MajorVersion = 2, MinorVersion = 5, BuildNumber = 7 };
            m_project.Port2Terminator = PortTerminator.CRLF;
            Registry.RegisterProject(m_project);
            m_project.GetProcedure("Startup").AddCommandNode(new DisplayMessageCommandNode(null) { Message = "Ready" });
            m_project.GetProcedure("ShowPrice").AddCommandNode(new DisplayMessageCommandNode(null) { Message = "Price $0" });
            IRiteEvent handler = m_project.GetEvent("CmdPriceHandler");
            // The key of the wait node is returned so that the call node can be hung after it on
            // the true path.
            string root = handler.AddCommandNode(new WaitForKeyPressCommandNode(null));
            handler.AddCommandNode(new CallUserProcedureCommandNode(null) { ProcedureName = "ShowPrice" }, root, FlowPath.TruePath);
            // Only asked for, so the project gets a handler with no commands; the generator test
            // expects it left out of the program.
            m_project.GetEvent("EmptyHandler");
        }

        [TearDown]
        public void TearDown()
        {
            Registry.UnregisterProject();
        }

        [Test]
        public void SavedProjectOpensUnchanged()
        {
            string file = Path.Combine(Path.GetTempPath(), "GarriVanTest.prj");
            m_project.SaveAs(file);
            Project opened = new Project();
            opened.Open(file);
            // The file is deleted before the asserts, so a failing assert leaves nothing in the
            // temp folder.
            File.Delete(file);

            Assert.AreEqual(m_project.ProjectName, opened.ProjectName);
            Assert.AreEqual(PortTerminator.CRLF, opened.Port2Terminator);
            Assert.AreEqual(m_project.GetEventList(), opened.GetEventList());
            // The emitted code of the procedures and handlers stands for their command nodes.
            Assert.AreEqual(m_project.EmitProcedures() + m_project.EmitEventHandlers(), opened.EmitProcedures() + opened.EmitEventHandlers());
            Assert.IsFalse(opened.IsDirty);
        }

        [Test]
        public void AStaticDateReadsTheSameUnderAnotherCulture()
        {
            // Mono reads the installed culture from this field: the test moves the machine to another culture.
            FieldInfo installed = typeof(CultureInfo).GetField("default_current_culture", BindingFlags.Static | BindingFlags.NonPublic);
            string file = Path.Combine(Path.GetTempPath(), "GarriVanDates.prj");
            try
            {
                // The date is entered and saved under de-DE, where 03.07.2009 is 3 July, and read
                // under en-US, where the same text would parse as 7 March; the emitted string must
                // come out the same either way.
                installed.SetValue(null, new CultureInfo("de-DE"));
                m_project.GetProcedure("ShowDate").AddCommandNode(new DateTimeToDateStringCommandNode(null) { Value = "03.07.2009 14:05" });
                m_project.SaveAs(file);
                installed.SetValue(null, new CultureInfo("en-US"));
                Project opened = new Project();
                opened.Open(file);

                StringAssert.Contains("StringToDateTime(\"1405070309\")", opened.EmitProcedures());
            }
            finally
            {
                // Reset in finally, so a failing assert does not leave later tests under another
                // culture.
                installed.SetValue(null, null);
                File.Delete(file);
            }
        }

        /// <summary>
        /// Its serialization constructor sets Made, so the test can tell whether opening the file
        /// got as far as building the object.
        /// </summary>
        [Serializable]
        public class ForeignObject : ISerializable
        {
            /// <summary>
            /// Static, so it keeps its value after deserialization and can be checked once Open has
            /// thrown.
            /// </summary>
            public static bool Made;

            public ForeignObject()
            {
            }

            protected ForeignObject(SerializationInfo info, StreamingContext context)
            {
                Made = true;
            }

            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
            }
        }

        [Test]
        public void AFileHoldingAnotherProgramsObjectIsRefusedBeforeTheObjectIsMade()
        {
            string file = Path.Combine(Path.GetTempPath(), "GarriVanForeign.prj");
            using (FileStream stream = File.Create(file))
                new BinaryFormatter().Serialize(stream, new ForeignObject());

            Assert.Throws<SerializationException>(() => new Project().Open(file));
            File.Delete(file);
            Assert.IsFalse(ForeignObject.Made);
        }

        [Test]
        public void GenerateFillsTheProgramTemplate()
        {
            string program = new Generator().Generate();

            StringAssert.StartsWith("program ScaleDemo;", program);
            StringAssert.Contains("Scale Demo 2.5.7", program);
            StringAssert.Contains("storedintegers : array [1000] of integer;", program);
            StringAssert.Contains("SetPortTerminator(2,1);", program);
            // ShowPrice comes out before Startup though Startup was added first, and procedures
            // come before handlers.
            Assert.Less(program.IndexOf("procedure ShowPrice;"), program.IndexOf("procedure Startup;"));
            Assert.Less(program.IndexOf("procedure Startup;"), program.IndexOf("handler CmdPriceHandler;"));
            StringAssert.Contains("DisplayStatus(\"Price $0\");", program);
            StringAssert.Contains("s1 := EventString;\r\nWaitForKeyPress(", program);
            StringAssert.Contains("ShowPrice;\r\n", program);
            StringAssert.DoesNotContain("EmptyHandler", program);
            // The program ends by calling Startup.
            StringAssert.EndsWith("Startup;\r\nend ScaleDemo;", program);
        }
    }
}
