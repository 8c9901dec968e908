/*
 * Defines the abstract base for every command in a tree-shaped flow. Each node keeps free-text
 * comments, saves and restores itself through .NET binary serialization, builds its matching UI
 * node and emits its own script text. Subclasses supply the command name, the UI node shape
 * through UINodeFactory, Clone and Emit. CreateCommandNode builds a node of a given type by
 * reflection and gives it a fresh key, and DeepCopy round-trips a node through a BinaryFormatter.
 * CommandTree is a serializable Tree subclass that adds only its two constructors.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;

using GarriVan.DataStructures;
using GarriVan.UI.UINodes;

#endregion

namespace GarriVan.Commands
{
	#region CommandNode

	[Serializable]
	public abstract class CommandNode :
		TreeNode,
		ICloneable,
		ISerializable
	{
		#region Members

		/// <summary>
		/// Free text edited through Comments; LoadDefaults starts it as an empty string.
		/// </summary>
		private string m_comments;

		#endregion // Members

		#region Construction

		protected CommandNode(
			string key,
			CommandNode parentNode) :
			base(key, parentNode)
		{
			LoadDefaults();
		}

		#endregion

		#region Construction For Serialization

		protected CommandNode(
			SerializationInfo info,
			StreamingContext context) :
			base(info, context)
		{
			// A stream without the "m_comments" entry makes GetValue throw; the catch falls back
			// to an empty comment instead of failing the whole load.
			try
			{
				m_comments = (string)info.GetValue("m_comments", typeof(string));
			}
			catch (Exception)
			{
				LoadDefaults();
			}
		}

		#endregion

		#region LoadDefaults

		private void LoadDefaults()
		{
			m_comments = "";
		}

		#endregion

		#region ISerializable Methods

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The key name must match the one read in the serialization constructor.
			info.AddValue("m_comments", m_comments);

			base.GetObjectData(info, context);
		}

		/// <summary>
		/// A static date is typed and shown in the installed UI culture, but saved in the sortable
		/// form, which reads the same on a machine with another culture.
		/// </summary>
		protected static string ToSavedDate(string date)
		{
			System.DateTime parsed;
			// AssumeLocal treats text with no zone as local time, and the "s" pattern writes no
			// offset, so the saved text carries none; text that does not parse is returned
			// unchanged.
			return System.DateTime.TryParse(date, CultureInfo.InstalledUICulture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AssumeLocal, out parsed)
				? parsed.ToString("s", CultureInfo.InvariantCulture) : date;
		}

		/// <summary>
		/// Turns a date saved by ToSavedDate back into the installed UI culture; other text, such as
		/// an index or a date saved in a culture's own form, is kept.
		/// </summary>
		protected static string FromSavedDate(string saved)
		{
			System.DateTime parsed;
			// Only text in exactly the "s" pattern is converted; ToString with a culture then uses
			// that culture's general date and time pattern.
			return System.DateTime.TryParseExact(saved, "s", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed)
				? parsed.ToString(CultureInfo.InstalledUICulture) : saved;
		}

		#endregion ISerializable Methods

		#region CreateUINode

		public virtual UINode CreateUINode()
		{
			// UINodeFactory picks the shape, decision or process; the key ties the UI node back to
			// this command.
			var node = UINodeFactory();
			node.CommandNodeKey = Key;
			
			node.Text = CommandName;
			node.Tooltip = node.Text;
            node.FillColor = System.Drawing.SystemColors.Control;

			return node;
		}

		abstract protected UINode UINodeFactory();

		#endregion

		#region CreateCommandNode

		public static CommandNode CreateCommandNode(
			Type type,
			CommandNode parentNode)
		{
			object[] args = new object[] { parentNode };

			// Activator passes parentNode as the only argument, so the type needs a public
			// constructor taking one CommandNode, as the shown commands have; a type that is not a
			// CommandNode gives null here, and the next line then throws NullReferenceException.
			CommandNode commandNode = Activator.CreateInstance(type, args) as CommandNode;
			// The command constructors pass a null key to the base, so the key is assigned here.
			commandNode.Key = TreeNode.GenerateKey();

			return commandNode;
		}

		#endregion

		#region DeepCopy

		public CommandNode DeepCopy()
		{
			return DeepCopy(this);
		}

		public static CommandNode DeepCopy(CommandNode sourceCommandNode)
		{
			MemoryStream ms = new MemoryStream();
			BinaryFormatter bf = new BinaryFormatter();

			bf.Serialize(ms, sourceCommandNode);
			// Serialize leaves the position at the end of the stream; without this seek
			// Deserialize would start reading there.
			ms.Seek(0, SeekOrigin.Begin);

			// Deserializing runs the serialization constructors, so a missing field falls back to
			// that class's defaults.
			return  bf.Deserialize(ms) as CommandNode;
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// The shown subclasses build a new node with a null key and parent and copy only their
		/// editable properties through the setters, so the setters' checks and SetDirty run on the
		/// copy.
		/// </summary>
		public abstract object Clone();

		#endregion

		#region Emit

		public abstract string Emit();

		#endregion

		#region Properties

		[Browsable(false)]
		public string Comments
		{
			get { return m_comments; }
			set
			{
				m_comments = value;
				// Every property setter in these commands calls SetDirty after storing the new
				// value.
				SetDirty();
			}
		}

		[Browsable(false)]
		public abstract string CommandName
		{
			get;
		}

		[Browsable(false)]
		public virtual string ExtendedDescription
		{
			get { return string.Empty; }
		}

		#endregion // Properties
	}

	#endregion // CommandNode

	#region Tree

	#region CommandTree

	[Serializable]
	public class CommandTree :
		Tree
	{
		#region Construction

		public CommandTree()
			: base()
		{
		}

		#endregion

		#region Construction For Serialization

		protected CommandTree(
			SerializationInfo info,
			StreamingContext context) :
			base(info, context)
		{
		}

		#endregion	
	}

	#endregion // CommandTree

	#endregion // Tree
}
