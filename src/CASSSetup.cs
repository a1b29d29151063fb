namespace Welririx.Resources
{
	using System;
	using System.Data;
	using System.IO;
	using CassCertification;
	using Welririx.Core;
	using Welririx.Core.BatchProcessing;

	/// <summary>
	/// Certifies the addresses in the CASS data (Cass.xml in the application's data folder) and
	/// schedules those runs as batch tasks.
	/// </summary>
	public class CASSSetup
	{
		#region Fields

		private const string _certifyContacts = "Certify Contacts";
		private const string _certifyAddresses = "Certify Addresses";
		private const string _moveUpdates = "Move Updates";
		private static readonly string[] _addressColumns = { "Street", "City", "State", "Zip" };
		private string _dataFile;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// The data file is taken from the AppDomain's "DataDirectory" where the host set it, else
		/// from App_Data under the application's base folder.
		/// </summary>
		public CASSSetup()
		{
			string folder = AppDomain.CurrentDomain.GetData( "DataDirectory" ) as string ??
				Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "App_Data" );
			_dataFile = Path.Combine( folder, "Cass.xml" );
		}

		#endregion Constructors

		#region Properties

		public int NumberOfContacts { get; private set; }
		public int NumberOfAddresses { get; private set; }
		public int NumberOfSeasonals { get; private set; }
		public int ContactsUpdated { get; private set; }
		public int AddressesUpdated { get; private set; }
		public int SeasonalsUpdated { get; private set; }

		/// <summary>
		/// The message of the last scheduling.
		/// </summary>
		public string CassMessage { get; private set; }

		#endregion Properties

		#region Public Methods

		/// <summary>
		/// Sends every Contact and Seasonal address through the CASS engine.
		/// </summary>
		public Result CertifyContacts( string user )
		{
			DataSet ds = this.Load();
			NumberOfContacts = NumberOfSeasonals = ContactsUpdated = SeasonalsUpdated = 0;
			foreach( DataRow row in ds.Tables["Address"].Rows )
			{
				if( ( string )row["Kind"] == "Contact" )
				{
					NumberOfContacts++;
					ContactsUpdated += Certify( row );
				}
				else if( ( string )row["Kind"] == "Seasonal" )
				{
					NumberOfSeasonals++;
					SeasonalsUpdated += Certify( row );
				}
			}
			ds.WriteXml( _dataFile, XmlWriteMode.WriteSchema );
			return new Result( 0, ResultSeverity.Success, "Contact addresses: " + NumberOfContacts + " validated, " + ContactsUpdated +
				" certified. Seasonal addresses: " + NumberOfSeasonals + " validated, " + SeasonalsUpdated + " certified." );
		}

		/// <summary>
		/// Sends every other address through the CASS engine.
		/// </summary>
		public Result CertifyAddresses( string user )
		{
			DataSet ds = this.Load();
			NumberOfAddresses = AddressesUpdated = 0;
			foreach( DataRow row in ds.Tables["Address"].Rows )
			{
				if( ( string )row["Kind"] == "Address" )
				{
					NumberOfAddresses++;
					AddressesUpdated += Certify( row );
				}
			}
			ds.WriteXml( _dataFile, XmlWriteMode.WriteSchema );
			return new Result( 0, ResultSeverity.Success, "Addresses: " + NumberOfAddresses + " validated, " + AddressesUpdated + " certified." );
		}

		/// <summary>
		/// Gives each contact whose Street and Zip match a change-of-address record its new address.
		/// </summary>
		public Result MoveUpdates( string user )
		{
			DataSet ds = this.Load();
			NumberOfContacts = ContactsUpdated = 0;
			foreach( DataRow row in ds.Tables["Address"].Rows )
			{
				if( ( string )row["Kind"] != "Contact" )
					continue;
				NumberOfContacts++;
				foreach( DataRow move in ds.Tables["Move"].Rows )
				{
					if( row["Street"].Equals( move["Street"] ) && row["Zip"].Equals( move["Zip"] ) )
					{
						foreach( string column in _addressColumns )
							row[column] = move["New" + column];
						ContactsUpdated++;
						break;
					}
				}
			}
			ds.WriteXml( _dataFile, XmlWriteMode.WriteSchema );
			return new Result( 0, ResultSeverity.Success, "Contact addresses: " + NumberOfContacts + " checked, " + ContactsUpdated + " moved." );
		}

		public Result ScheduleCertifyContacts( string user )
		{
			return this.Schedule( _certifyContacts, user, () => this.CertifyContacts( user ) );
		}

		public Result ScheduleCertifyAddresses( string user )
		{
			return this.Schedule( _certifyAddresses, user, () => this.CertifyAddresses( user ) );
		}

		public Result ScheduleMoveUpdates( string user )
		{
			return this.Schedule( _moveUpdates, user, () => this.MoveUpdates( user ) );
		}

		/// <summary>
		/// The batch log's rows of this user's CASS tasks; Move Updates rows only where supported.
		/// </summary>
		public DataTable GetCASSTaskLog( string user, bool supportsMoveUpdates )
		{
			DataTable dt = BatchProcessor.Log.Clone();
			foreach( DataRow row in BatchProcessor.Log.Rows )
			{
				string task = ( string )row["Task"];
				if( user == ( string )row["ScheduledBy"] && ( task == _certifyContacts || task == _certifyAddresses ||
					( task == _moveUpdates && supportsMoveUpdates ) ) )
					dt.ImportRow( row );
			}
			dt.Columns.Remove( "ScheduledBy" );
			return dt;
		}

		public int GetSeconds( TimeSpan elapsed )
		{
			return ( int )elapsed.TotalSeconds;
		}

		#endregion Public Methods

		#region Internal Methods

		/// <summary>
		/// Reads the CASS data with its schema.
		/// </summary>
		internal DataSet Load()
		{
			DataSet ds = new DataSet();
			ds.ReadXml( _dataFile );
			return ds;
		}

		#endregion Internal Methods

		#region Private Methods

		/// <summary>
		/// Hands the run to the batch processing unless the same task of this user still waits.
		/// </summary>
		private Result Schedule( string task, string user, Func<Result> run )
		{
			foreach( DataRow row in BatchProcessor.Log.Rows )
			{
				if( task == ( string )row["Task"] && user == ( string )row["ScheduledBy"] && ( string )row["Status"] == BatchProcessor.Scheduled )
					return new Result( 0, ResultSeverity.Error, task + " is already scheduled and has not run yet." );
			}
			BatchProcessor.Schedule( task, user, run );
			CassMessage = task + " is scheduled as a batch task.";
			return Result.Success;
		}

		/// <summary>
		/// Rewrites the address to the engine's standard form; 1 when it changed, else 0.
		/// </summary>
		private static int Certify( DataRow row )
		{
			string[] standard = CassEngine.Standardize( row["Street"] as string, row["City"] as string, row["State"] as string, row["Zip"] as string );
			if( standard == null )
				return 0;
			int updated = 0;
			for( int i = 0; i < _addressColumns.Length; i++ )
			{
				if( !standard[i].Equals( row[_addressColumns[i]] ) )
				{
					row[_addressColumns[i]] = standard[i];
					updated = 1;
				}
			}
			return updated;
		}

		#endregion Private Methods
	}
}
