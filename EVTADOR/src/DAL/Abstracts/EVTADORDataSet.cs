/*
 * Abstract holder for the DataSet a query hands back to callers.
 */
using System.Data;

namespace EVTADOR.DAL.Abstracts
{
    public abstract class EVTADORDataSet
    {
        public abstract DataSet ReturnedDataSet 
        { 
            get; 
            set; 
        }
    }
}
