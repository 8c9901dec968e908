/*
 * Tests for editing a procedure's flowchart tree. SetUp builds a fresh three-node tree before each
 * test, the test edits it through the procedure's own methods, and Shape flattens Root into a
 * string to compare with the expected tree.
 */
using GarriVan.Commands;
using GarriVan.Commands.Comparison;
using GarriVan.Commands.Timers;
using GarriVan.DataStructures;
using NUnit.Framework;

namespace GarriVan.Tests
{
    /// <summary>
    /// Editing a method's flowchart: a decision D with T on its true path and F on its false path.
    /// </summary>
    [TestFixture]
    public class TreeTests
    {
        private IRiteProcedure m_method;

        [SetUp]
        public void SetUp()
        {
            // T and F are attached by the key "D", so D has to be added first.
            m_method = new IRiteProcedure("Edited");
            m_method.AddCommandNode(new LessThanCommandNode(null) { Key = "D" });
            m_method.AddCommandNode(new StartCommandNode(null) { Key = "T" }, "D", FlowPath.TruePath);
            m_method.AddCommandNode(new StartCommandNode(null) { Key = "F" }, "D", FlowPath.FalsePath);
        }

        /// <summary>
        /// "D(T,F)" for D with its two children; a node the tree keyed anew shows as N. Each child
        /// must point back at its parent.
        /// </summary>
        private static string Shape(TreeNode node)
        {
            if (node == null)
                return "-";
            string name = node.Key.Length == 1 ? node.Key : "N";
            // A leaf prints its bare name with no "(-,-)", so the starting tree reads "D(T,F)" and
            // not "D(T(-,-),F(-,-))".
            if (!node.HasChildren)
                return name;
            foreach (TreeNode child in new[] { node.TrueNode, node.FalseNode })
                if (child != null)
                    Assert.That(child.ParentNode, Is.SameAs(node));
            return name + "(" + Shape(node.TrueNode) + "," + Shape(node.FalseNode) + ")";
        }

        [Test]
        public void AddAndInsertPlaceNodesOnTheirPaths()
        {
            Assert.AreEqual("D(T,F)", Shape(m_method.Root));

            // The expected "D(N(T,-),F)" shows that inserting at T puts the new node in T's place,
            // with T moved onto its true path.
            m_method.InsertCommandNode(new StartCommandNode(null), "T");

            Assert.AreEqual("D(N(T,-),F)", Shape(m_method.Root));
        }

        [TestCase(ReplaceNodeMethod.KeepTrueFlowPath, "N(T,-)")]
        [TestCase(ReplaceNodeMethod.KeepFalseFlowPath, "N(-,F)")]
        [TestCase(ReplaceNodeMethod.KeepBothPaths, "N(T,F)")]
        [TestCase(ReplaceNodeMethod.DeleteBothPaths, "N")]
        public void ReplaceKeepsTheChosenPaths(ReplaceNodeMethod method, string shape)
        {
            // Every case replaces the root D. The expected shape shows which of D's children the
            // new root keeps.
            m_method.ReplaceCommandNode(new NotEqualToCommandNode(null), "D", method);

            Assert.AreEqual(shape, Shape(m_method.Root));
        }

        [TestCase(DeleteNodeMethod.KeepTrueFlowPath, "T")]
        [TestCase(DeleteNodeMethod.KeepFalseFlowPath, "F")]
        [TestCase(DeleteNodeMethod.DeleteBothPaths, "-")]
        public void DeleteKeepsTheChosenPath(DeleteNodeMethod method, string shape)
        {
            m_method.DeleteCommandNode("D", method);

            Assert.AreEqual(shape, Shape(m_method.Root));
        }

        [Test]
        public void UndoRestoresAndRedoReapplies()
        {
            m_method.DeleteCommandNode("D", DeleteNodeMethod.KeepFalseFlowPath);

            m_method.Undo();
            Assert.AreEqual("D(T,F)", Shape(m_method.Root));
            // Only one edit was made, so undoing it leaves nothing more to undo.
            Assert.IsFalse(m_method.CanUndo);

            m_method.Redo();
            Assert.AreEqual("F", Shape(m_method.Root));
            Assert.IsTrue(m_method.CanUndo);
        }

        [Test]
        public void RedoAfterANewEditKeepsTheEdit()
        {
            m_method.DeleteCommandNode("F");
            m_method.Undo();
            m_method.DeleteCommandNode("T");

            // The expected "D(-,F)" shows this redo does not bring back the undone deletion of F.
            // Only the later deletion of T remains.
            m_method.Redo();
            Assert.AreEqual("D(-,F)", Shape(m_method.Root));
        }
    }
}
