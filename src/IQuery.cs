/*
 * Database query handle. Execute starts the query and Cancel stops it. Results arrive through
 * ResultReceived, and failures also raise ErrorOccurred. GetQueryResults pulls the changes
 * gathered since the last flush, while State and Error report progress. Since the query is
 * disposable, it should be disposed once its results are no longer needed.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace TorreVio
{
	/// <summary>
	/// When receiving a database query operation the operation will return with both 
	/// the intial cached results and as well as a delta indicating any later changes. 
	/// 
	/// To ensure that no changes to the result set are missed it is recommended that 
	/// the result handler queue the result and return immediately with parsing the 
	/// result moved to a separate handling operation.
	/// </summary>
	public interface IQuery	: IDisposable 
	{
		#region --- Fields Event ---		
		/// <summary>
		/// When a database query receives new results it emits a db_result event. The results of the db_query 
		/// will hold a reference to the db_query request which can be checked against the initial reference 
		/// to ensure that the results are for the current search. A result with no rows is possible.
		/// </summary>
		event QueryResultHandler ResultReceived;
		
		/// <summary>
		/// If the emitted db query result is watched for errors then it will continue to provide errors via the 
		/// db_result handler. A convenience error signal is also provided so that quick checks for failures can 
		/// be made separate from checking the result contents.
		/// </summary>
		event VoidHandler ErrorOccurred;
		#endregion

		#region --- Methods ---
		
		/// <summary>
		/// Subscribe to ResultReceived before calling this, because the initial cached results
		/// arrive through that event.
		/// </summary>
		AvgError Execute();
		AvgError Cancel();
		#endregion

		#region --- Properties ---
		
		QuerySearch Search { get;}
		QueryType Type { get;}
		QueryState State{ get;}
		/// <summary>
		/// Holds the failure code, which ErrorOccurred signals only without any detail.
		/// </summary>
		AvgError Error { get;}
		#endregion

		/// <summary>
		/// Get the pending query results from the database query. These are the changes that have been received since 
		/// the last call to Query::db_get_results. An empty list indicates that no changes have occured since the last flush. 
		/// Only the changes that belong to the current database query will be returned. Changes from previous database 
		/// query invocations are NOT available.
		/// </summary>
		List<IQueryResult> GetQueryResults([MarshalAs(UnmanagedType.U1)] bool bFlush);
	}
}
