using System.Collections;
using System.Globalization;

namespace EVTADOR.Collections
{
	/// <summary>
	/// A reversal of a CaseInsensitiveComparer.  It performs a case-insensitive 
	/// comparison of two objects of the same type and returns a value indicating 
	/// whether one is less than, equal to, or greater than the other. 
	/// </summary>
	public class ReverseCaseInsensitiveComparer : System.Collections.IComparer
	{
		public ReverseCaseInsensitiveComparer()
		{
		}

		/// <summary>
		/// Arguments are swapped to reverse the order. "apple" vs "Banana" returns a positive
		/// value, so "Banana" sorts first.
		/// </summary>
		public int Compare (object a, object b)
		{
			return (new CaseInsensitiveComparer(CultureInfo.InvariantCulture)).Compare(b,a);
		}

		public int Compare (object a, object b, CultureInfo culture)
		{
			return (new CaseInsensitiveComparer(culture)).Compare(b,a);
		}
	}
}
