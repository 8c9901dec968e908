/*
 * Runs the data calls of whatever factory the configuration selects, which the first test expects
 * to be the ODBC one, against a live database. Init must run first, since it sets the factory
 * every helper uses and rebuilds an empty dal_items table for each test. Request builds commands
 * with named parameters, Run executes plain statements and Insert returns the new row's identity.
 * The tests check results, identities read back by SaveDataset, rollback of a failed transactional
 * insert and errors kept on the request.
 */
using System;
using System.Data;
using System.Data.Common;
using EVTADOR.DAL;
using EVTADOR.DAL.Abstracts;
using EVTADOR.DAL.Odbc;
using NUnit.Framework;

namespace EVTADOR.Tests
{
	/// <summary>
	/// The ODBC factory against the local MariaDB (database evtador, see app.config and .ci/run).
	/// </summary>
	[TestFixture]
	public class DataAccessTests
	{
		/// <summary>
		/// Set anew in Init before each test; every helper goes through it. Only the SaveDataset
		/// test builds its own EVTADOROdbcFactory.
		/// </summary>
		private EVTADORAbstractFactory m_factory;

		[SetUp]
		public void Init()
		{
			m_factory = EVTADORDataFactory.GetFactory();
			// Dropping and recreating the table restarts AUTO_INCREMENT at 1, so the identity
			// asserts (1, then 2) hold in every test.
			Run( "DROP TABLE IF EXISTS dal_items" );
			Run( "CREATE TABLE dal_items (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(40) NOT NULL)" );
		}

		private EVTADORRequest Request( string sql, params string[] names )
		{
			EVTADORRequest request = m_factory.GetRequest();
			request.Command.CommandText = sql;
			foreach ( string name in names )
			{
				IDataParameter parameter = m_factory.GetParameter();
				parameter.ParameterName = "@" + name;
				parameter.SourceColumn = name;
				request.Command.Parameters.Add( parameter );
			}
			return request;
		}

		private EVTADORNonQuery Run( string sql )
		{
			EVTADORRequest request = Request( sql );
			EVTADORNonQuery result = m_factory.ExecuteNonQuery( ref request );
			// A failing call does not throw here; the error is kept in request.Exception, so a
			// null exception is the sign of success.
			Assert.IsNull( request.Exception, sql );
			return result;
		}

		private int Insert( string name, bool transactional )
		{
			EVTADORRequest insert = Request( "INSERT INTO dal_items (name) VALUES (@name)", "name" );
			( (IDataParameter)insert.Command.Parameters[0] ).Value = name;
			// GetIdentity makes the call read the new key back into insert.Identity.
			insert.GetIdentity = true;
			insert.Transactional = transactional;
			EVTADORNonQuery result = m_factory.ExecuteNonQuery( ref insert );
			Assert.IsNull( insert.Exception );
			Assert.AreEqual( 1, result.AffectedRecords );
			return insert.Identity;
		}

		[Test]
		public void OdbcFactoryRunsEachKindOfCall()
		{
			Assert.IsInstanceOf<EVTADOROdbcFactory>( m_factory );
			// On the fresh table the first row gets id 1 and the second id 2; the second insert
			// runs in a transaction, so both paths of ExecuteNonQuery are exercised.
			Assert.AreEqual( 1, Insert( "alpha", false ) );
			Assert.AreEqual( 2, Insert( "beta", true ) );

			EVTADORRequest count = Request( "SELECT COUNT(*) FROM dal_items" );
			Assert.AreEqual( 2, Convert.ToInt32( m_factory.ExecuteScalar( ref count ).ReturnedScalar ) );

			EVTADORRequest select = Request( "SELECT name FROM dal_items ORDER BY id" );
			using ( EVTADORDataReader reader = m_factory.ExecuteDataReader( ref select ) )
			{
				Assert.IsTrue( reader.ReturnedDataReader.Read() );
				Assert.AreEqual( "alpha", reader.ReturnedDataReader.GetString( 0 ) );
				Assert.IsTrue( reader.ReturnedDataReader.Read() );
				Assert.AreEqual( "beta", reader.ReturnedDataReader.GetString( 0 ) );
			}

			EVTADORRequest all = Request( "SELECT id, name FROM dal_items" );
			// A transactional data set call must still return its rows.
			all.Transactional = true;
			DataTable table = m_factory.ExecuteDataSet( ref all ).ReturnedDataSet.Tables[0];
			Assert.AreEqual( 2, table.Rows.Count );
		}

		[Test]
		public void SaveDatasetWritesChangesAndReadsBackTheNewIdentity( [Values( false, true )] bool transactional )
		{
			Insert( "alpha", false );
			EVTADORRequest select = Request( "SELECT id, name FROM dal_items" );
			DataSet data = m_factory.ExecuteDataSet( ref select ).ReturnedDataSet;
			// One existing row is modified and one added row has no id yet, so SaveDataset must
			// use the update request for the first and the insert request for the second. No row
			// is deleted, so the delete request is not run.
			data.Tables[0].Rows[0]["name"] = "renamed";
			DataRow added = data.Tables[0].NewRow();
			added["name"] = "gamma";
			data.Tables[0].Rows.Add( added );

			EVTADORRequest update = Request( "UPDATE dal_items SET name = @name WHERE id = @id", "name", "id" );
			EVTADORRequest insert = Request( "INSERT INTO dal_items (name) VALUES (@name)", "name" );
			EVTADORRequest delete = Request( "DELETE FROM dal_items WHERE id = @id", "id" );
			DataSet saved = new EVTADOROdbcFactory().SaveDataset( transactional, data, select, update, insert, delete, "id", new DataTableMappingCollection() );

			Assert.IsNotNull( saved );
			// The added row gets id 2 only if SaveDataset reads the new key back into the "id"
			// column named as identityColumn.
			Assert.AreEqual( 2, Convert.ToInt32( added["id"] ) );
			// Ordering by id, "renamed,gamma" proves the update hit row 1 and the insert created
			// row 2.
			EVTADORRequest names = Request( "SELECT GROUP_CONCAT(name ORDER BY id) FROM dal_items" );
			Assert.AreEqual( "renamed,gamma", m_factory.ExecuteScalar( ref names ).ReturnedScalar.ToString() );
		}

		[Test]
		public void AFailedCallGivesNullAndKeepsTheErrorOnTheRequest()
		{
			EVTADORRequest bad = Request( "SELECT * FROM no_such_table" );
			Assert.IsNull( m_factory.ExecuteDataSet( ref bad ) );
			Assert.IsNotNull( bad.Exception );

			// A transactional insert that fails (the same id twice) is rolled back.
			EVTADORRequest twice = Request( "INSERT INTO dal_items (id, name) VALUES (@id, @name), (@id, @name)", "id", "name", "id", "name" );
			// Parameters whose SourceColumn is "id" get 1 and the others "a", so both rows carry
			// id 1 and the second breaks the primary key.
			foreach ( IDataParameter parameter in twice.Command.Parameters ) parameter.Value = parameter.SourceColumn == "id" ? (object)1 : "a";
			twice.Transactional = true;
			// The failed call returns null, and a count of 0 shows the first row, already
			// inserted, was rolled back with the transaction.
			Assert.IsNull( m_factory.ExecuteNonQuery( ref twice ) );
			EVTADORRequest count = Request( "SELECT COUNT(*) FROM dal_items" );
			Assert.AreEqual( 0, Convert.ToInt32( m_factory.ExecuteScalar( ref count ).ReturnedScalar ) );
		}

		[Test]
		public void AFailedReaderLeavesTheFactoryUsable()
		{
			EVTADORRequest bad = Request( "SELECT * FROM no_such_table" );
			// After a reader call fails, a scalar call on the same factory must still run; the
			// table is empty, so it counts 0.
			Assert.IsNull( m_factory.ExecuteDataReader( ref bad ) );
			EVTADORRequest count = Request( "SELECT COUNT(*) FROM dal_items" );
			Assert.AreEqual( 0, Convert.ToInt32( m_factory.ExecuteScalar( ref count ).ReturnedScalar ) );
		}

		[Test]
		public void AParameterNameThatStartsAnotherIsBoundApart()
		{
			// "@a" is a prefix of "@ab"; "x-y" shows each placeholder took its own value.
			EVTADORRequest both = Request( "SELECT CONCAT(@a, '-', @ab)", "a", "ab" );
			( (IDataParameter)both.Command.Parameters[0] ).Value = "x";
			( (IDataParameter)both.Command.Parameters[1] ).Value = "y";
			Assert.AreEqual( "x-y", m_factory.ExecuteScalar( ref both ).ReturnedScalar.ToString() );
		}
	}
}
