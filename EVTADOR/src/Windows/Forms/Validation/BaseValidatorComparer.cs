/*
 * Orders validators by ascending FlattenedTabIndex. Comparing index 3 with 7 gives -1, 7 with 3
 * gives 1, and equal indexes give 0, so the sort used decides how ties are ordered.
 */
using System.Collections.Generic;

namespace EVTADOR.Windows.Forms.Validation
{
    public class BaseValidatorComparer : IComparer<BaseValidator>
    {
        public BaseValidatorComparer()
        {

        }

        #region IComparer Members

        public int Compare(BaseValidator x, BaseValidator y)
        {
            if (x.FlattenedTabIndex < y.FlattenedTabIndex)
            {
                return -1;
            }
            else if (x.FlattenedTabIndex > y.FlattenedTabIndex)
            {
                return 1;
            }
            else
                return 0;
        }
        #endregion
    }
}
