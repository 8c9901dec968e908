/*
 * Abstract result type that exposes an affected-record count as a settable integer.
 */
namespace EVTADOR.DAL.Abstracts
{
    public abstract class EVTADORNonQuery
    {
        public abstract int AffectedRecords 
        { 
            get; 
            set; 
        }
    }
}
