/*
 * Abstract result type that exposes one settable object as the scalar result.
 */
namespace EVTADOR.DAL.Abstracts
{
    public abstract class EVTADORScalar
    {
        public abstract object ReturnedScalar 
        { 
            get; 
            set; 
        }
    }
}
