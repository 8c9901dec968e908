using System.IO;
using System.Threading;
using NUnit.Framework;

namespace GarriVan.Tests
{
	/// <summary>
	/// New, open, save, save as, close and exit, clicked in the IDE.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA)]
	public class ProjectFileTests
	{
		private IdeDriver m_ide;

		[SetUp]
		public void SetUp()
		{
			m_ide = new IdeDriver();
		}

		[TearDown]
		public void TearDown()
		{
			m_ide.Dispose();
		}

		[Test]
		public void NewProjectOpensAnEmptyProject()
		{
			m_ide.Click("NewProject");

			Assert.IsTrue(Registry.Project.IsNew);
			StringAssert.StartsWith("New Project - ", m_ide.Form.Text);
		}

		[Test]
		public void SaveAsWritesTheProjectUnderTheChosenName()
		{
			string file = Path.Combine(IdeDriver.Home, "Scale.flow");
			m_ide.Click("NewProject");
			m_ide.Click("SaveAs", IdeDriver.AnswerFile(file));

			Assert.IsTrue(File.Exists(file));
			StringAssert.StartsWith("Scale - ", m_ide.Form.Text);
		}
	}
}
