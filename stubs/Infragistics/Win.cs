// Stand-in for Infragistics.Win (Infragistics NetAdvantage): the shared appearance, value-list and
// UI-element types GarriVan's UI uses. Written from GarriVan's callers only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Infragistics.Win
{
	/// <summary>
	/// A boolean that can also be left at its default.
	/// </summary>
	public enum DefaultableBoolean
	{
		Default,
		True,
		False
	}

	/// <summary>
	/// Visual settings of a tool, tree node or explorer bar item. Image is an Image or an int index
	/// into the owner's image list. Owners listen to Changed, raised only when a value changes, to
	/// redraw.
	/// </summary>
	[Serializable]
	public class Appearance
	{
		private object m_image;
		private Color m_backColor = Color.Empty;
		private FontData m_fontData;

		[field: NonSerialized]
		internal event EventHandler Changed;

		public Appearance()
		{
			m_fontData = new FontData(this);
		}

		public object Image
		{
			get { return m_image; }
			set
			{
				if (!Equals(m_image, value))
				{
					m_image = value;
					OnChanged();
				}
			}
		}

		public Color BackColor
		{
			get { return m_backColor; }
			set
			{
				if (m_backColor != value)
				{
					m_backColor = value;
					OnChanged();
				}
			}
		}

		public FontData FontData
		{
			get { return m_fontData; }
		}

		internal void OnChanged()
		{
			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Returns the image itself, or the image at the index in the list; null if there is none.
		/// </summary>
		internal Image GetImage(System.Windows.Forms.ImageList imageList)
		{
			if (m_image is int)
			{
				int index = (int)m_image;
				return (imageList != null && index >= 0 && index < imageList.Images.Count) ? imageList.Images[index] : null;
			}
			return m_image as Image;
		}
	}

	/// <summary>
	/// Font settings of an appearance.
	/// </summary>
	[Serializable]
	public class FontData
	{
		private Appearance m_owner;
		private DefaultableBoolean m_bold = DefaultableBoolean.Default;

		internal FontData(Appearance owner)
		{
			m_owner = owner;
		}

		public DefaultableBoolean Bold
		{
			get { return m_bold; }
			set
			{
				if (m_bold != value)
				{
					m_bold = value;
					m_owner.OnChanged();
				}
			}
		}
	}

	/// <summary>
	/// The list of values a combo box tool offers.
	/// </summary>
	public class ValueList
	{
		private ValueListItemsCollection m_items = new ValueListItemsCollection();

		public ValueList(int key)
		{
		}

		public ValueListItemsCollection ValueListItems
		{
			get { return m_items; }
		}
	}

	/// <summary>
	/// One entry of a value list: the value and the text shown for it.
	/// </summary>
	public class ValueListItem
	{
		public object DataValue { get; set; }
		public string DisplayText { get; set; }
	}

	public class ValueListItemsCollection : IEnumerable
	{
		private List<ValueListItem> m_items = new List<ValueListItem>();

		public void Add(ValueListItem item)
		{
			m_items.Add(item);
		}

		public int Count
		{
			get { return m_items.Count; }
		}

		public ValueListItem this[int index]
		{
			get { return m_items[index]; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_items.GetEnumerator();
		}
	}

	/// <summary>
	/// Lets a caller adjust the UI elements a control creates. Of the stand-in controls only the
	/// tree calls it, with AfterCreateChildElements on the element under the resting mouse.
	/// </summary>
	public interface IUIElementCreationFilter
	{
		void AfterCreateChildElements(UIElement parent);
		bool BeforeCreateChildElements(UIElement parent);
	}

	/// <summary>
	/// A drawn part of a control, made for the object it shows.
	/// </summary>
	public abstract class UIElement
	{
		private object m_context;

		internal UIElement(object context)
		{
			m_context = context;
		}

		public IToolTipItem ToolTipItem { get; set; }

		/// <summary>
		/// Returns the object of the given type this element shows, or null.
		/// </summary>
		public virtual object GetContext(Type type)
		{
			return type.IsInstanceOfType(m_context) ? m_context : null;
		}
	}

	/// <summary>
	/// Supplies the tooltip of a UI element.
	/// </summary>
	public interface IToolTipItem
	{
		ToolTipInfo GetToolTipInfo(Point mousePosition, UIElement element, UIElement previousToolTipElement, ToolTipInfo toolTipInfoDefault);
	}

	/// <summary>
	/// What a tooltip shows and where.
	/// </summary>
	public class ToolTipInfo
	{
		public string ToolTipText { get; set; }
		public ToolTipDisplayStyle DisplayStyle { get; set; }
		public Point Location { get; set; }
	}

	public enum ToolTipDisplayStyle
	{
		Standard,
		BalloonTip
	}
}

// The UI files also import these namespaces without using a type from them; each holds one
// internal marker so that the namespace exists in the assembly.
namespace Infragistics.Win.Misc
{
	internal static class NamespaceMarker { }
}

namespace Infragistics.Shared
{
	internal static class NamespaceMarker { }
}

namespace Infragistics.Shared.Serialization
{
	internal static class NamespaceMarker { }
}
