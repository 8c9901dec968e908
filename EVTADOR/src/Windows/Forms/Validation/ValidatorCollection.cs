/*
 * A list of validators that container validators fill with failures and summaries copy before
 * sorting.
 */
using System.Collections.Generic;

namespace EVTADOR.Windows.Forms.Validation
{
	/// <summary>
	/// A list of validators.
	/// </summary>
	public class ValidatorCollection : List<BaseValidator>
	{
		public ValidatorCollection()
		{
		}

		/// <summary>
		/// Copies the given validators in their order, so sorting this copy leaves the source list
		/// untouched.
		/// </summary>
		public ValidatorCollection(IEnumerable<BaseValidator> validators) : base(validators)
		{
		}
	}
}
