using System.Data;
using System.Data.Common;

namespace EVTADOR.DAL.Abstracts
{
	/// <summary>
	/// The calls every data provider's factory offers. EVTADORDataFactory.GetFactory gives the
	/// one for the configured database type.
	/// </summary>
	public abstract class EVTADORAbstractFactory
	{
		/// <summary>
		/// A request holding a command of this provider.
		/// </summary>
		public abstract EVTADORRequest GetRequest();

		/// <summary>
		/// A parameter of this provider, to add to a request's command.
		/// </summary>
		public abstract IDataParameter GetParameter();

		public abstract EVTADORDataReader ExecuteDataReader(ref EVTADORRequest request);

		public abstract EVTADORDataSet ExecuteDataSet(ref EVTADORRequest request);

		public abstract EVTADORScalar ExecuteScalar(ref EVTADORRequest request);

		public abstract EVTADORNonQuery ExecuteNonQuery(ref EVTADORRequest request);

		/// <summary>
		/// Writes the changes of the data set back through the update, insert and delete
		/// requests; returns the data set, or null on failure.
		/// </summary>
		public abstract DataSet SaveDataset(bool transactional, DataSet dataSet,
			EVTADORRequest selectRequest, EVTADORRequest updateRequest, EVTADORRequest insertRequest, EVTADORRequest deleteRequest,
			string identityColumn, DataTableMappingCollection tableMap);
	}
}
