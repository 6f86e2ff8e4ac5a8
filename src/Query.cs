/*
 * A database query over the events (or text transactions) a data store has recorded. The core runs
 * it and sends each result to QueryCbProxy; Query converts it into managed results, keeps them for
 * GetQueryResults and raises ResultReceived on the invoker's thread. State and Error are read from
 * the core. A continuable query keeps sending the changes until it is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Galrarel;

namespace TorreVio
{
	/// <summary>
	/// Unmanaged block holding the core's query handle and the connection that carries its
	/// callbacks.
	/// </summary>
	internal struct QueryNativeImpl
	{
		public int m_query;
		public int m_conn;
	}

	internal class QueryCbProxy
	{
		/// <summary>
		/// A weak reference, so the core's callbacks do not keep a Query alive; after it is
		/// collected, callbacks are dropped silently.
		/// </summary>
		private readonly WeakReference m_parent;
		public QueryCbProxy(Query pParent) { m_parent = new WeakReference(pParent); }

		public unsafe void HandleNewQueryResult(ar* queryResult, Galrarel.IQuery.QueryState_t queryState)
		{
			Query query = m_parent.Target as Query;
			if (query != null) query.HandleNewQueryResultEvent(queryResult, queryState);
		}

		public void HandleQueryError(AvgError_t error)
		{
			Query query = m_parent.Target as Query;
			if (query != null) query.HandleQueryErrorEvent(error);
		}
	}

	internal class Query : TorreVio.IQuery
	{
		private readonly QueryCbProxy m_pCbProxy;
		private unsafe QueryNativeImpl* m_pNativeImpl;
		private readonly List<IQueryResult> m_results = new List<IQueryResult>();

		public unsafe Query(GalrarelControlCenter acc, QueryParams p)
		{
			Search = p.Search;
			Type = p.Type;
			m_pCbProxy = new QueryCbProxy(this);
			m_pNativeImpl = (QueryNativeImpl*)Marshal.AllocHGlobal(sizeof(QueryNativeImpl));
			// Enum criteria are passed to the core as ints.
			m_pNativeImpl->m_query = NativeMethods.CreateQuery(p.DataStoreUuid, (int)p.Search, (int)p.Type, p.StartTime, p.EndTime, p.DeviceId, (int)p.EventType, (int)p.EventCategory, p.TextSourceId);
			// Connecting after CreateQuery binds both callbacks to this query's handle; Conn reads
			// this connection from then on.
			m_pNativeImpl->m_conn = NativeMethods.Connect(acc.Acc, m_pNativeImpl->m_query,
				new NewQueryResultDelegate(m_pCbProxy.HandleNewQueryResult), new QueryErrorDelegate(m_pCbProxy.HandleQueryError));
		}

		/// <summary>
		/// The finalizer takes the same native release path as Dispose, since Dispose(bool) ignores
		/// its flag.
		/// </summary>
		~Query() { Dispose(false); }

		protected unsafe int Conn => m_pNativeImpl->m_conn;

		#region Event raising
		public virtual event QueryResultHandler ResultReceived;
		public virtual event VoidHandler ErrorOccurred;

		protected virtual void raise_ResultReceived(IQueryResult result, QueryState queryState)
		{
			// Copying the delegate first keeps a concurrent unsubscribe from nulling it between
			// the check and the call.
			QueryResultHandler handler = ResultReceived;
			if (handler != null) handler(result, queryState);
		}

		protected virtual void raise_ErrorOccurred()
		{
			VoidHandler handler = ErrorOccurred;
			if (handler != null) handler();
		}

		private void RaiseResultReceivedGuiT_(IQueryResult result, QueryState queryState) { raise_ResultReceived(result, queryState); }
		private void RaiseErrorOccurredGuiT_() { raise_ErrorOccurred(); }
		#endregion

		public virtual QuerySearch Search { get; }
		public virtual QueryType Type { get; }
		/// <summary>
		/// State and Error ask the core on every read rather than caching a value.
		/// </summary>
		public virtual QueryState State => (QueryState)NativeMethods.GetQueryState(Conn);
		public virtual AvgError Error => (AvgError)NativeMethods.GetQueryError(Conn);

		public virtual AvgError Execute()
		{
			// Clearing before executing keeps results of an earlier run out of GetQueryResults.
			lock (m_results) m_results.Clear();
			return (AvgError)NativeMethods.ExecuteQuery(Conn);
		}

		public virtual AvgError Cancel() => (AvgError)NativeMethods.CancelQuery(Conn);

		public virtual List<IQueryResult> GetQueryResults(bool bFlush)
		{
			lock (m_results)
			{
				// A copy is returned, so callers never hold the locked list. With bFlush true the
				// kept results are emptied, so the next call returns only newer ones.
				List<IQueryResult> results = new List<IQueryResult>(m_results);
				if (bFlush) m_results.Clear();
				return results;
			}
		}

		/// <summary>A result arrived: converts it while the core's result lives, keeps it, then raises ResultReceived.</summary>
		internal unsafe void HandleNewQueryResultEvent(ar* queryResult, Galrarel.IQuery.QueryState_t queryState)
		{
			// Runs on the native callback thread and copies everything out of the core's result
			// during this call; any type other than Transactions becomes an events result.
			IQueryResult result = (QueryResultType)NativeMethods.GetQueryResultType(queryResult) == QueryResultType.Transactions
				? new QueryResultTransactions(queryResult) : (IQueryResult)new QueryResultEvents(queryResult);
			// Stored before the event is queued, so a ResultReceived handler calling
			// GetQueryResults already sees it.
			lock (m_results) m_results.Add(result);
			Invoker.BeginInvoke(new QueryResultHandler(RaiseResultReceivedGuiT_), result, (QueryState)queryState);
		}

		/// <summary>
		/// The error code is not forwarded; handlers read Error, which asks the core.
		/// </summary>
		internal void HandleQueryErrorEvent(AvgError_t error) { Invoker.BeginInvoke(new VoidHandler(RaiseErrorOccurredGuiT_)); }

		/// <summary>Native release, once: drops the callbacks and the core's query.</summary>
		protected virtual unsafe void Dispose(bool disposing)
		{
			// A null block marks an earlier release, so Dispose and the finalizer release only
			// once.
			if (m_pNativeImpl == null) return;
			// The callbacks are disconnected before the query handle is closed.
			NativeMethods.Disconnect(m_pNativeImpl->m_conn);
			NativeMethods.CloseHandle(m_pNativeImpl->m_query);
			Marshal.FreeHGlobal((IntPtr)m_pNativeImpl);
			m_pNativeImpl = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Behaves as Query and adds Serialize, which returns the core's serialized form of the query.
	/// </summary>
	internal class QueryContinuable : Query, IQueryContinuable
	{
		public QueryContinuable(GalrarelControlCenter acc, QueryParams p) : base(acc, p) { }

		public virtual AvgError Serialize(out string serializedVal)
		{
			// Always reports Success; the core's serialized text is returned as is.
			serializedVal = NativeMethods.SerializeQuery(Conn);
			return AvgError.Success;
		}
	}

	internal class QueryResultEvents : IQueryResultEvents
	{
		public unsafe QueryResultEvents(ar* r)
		{
			// The count is read from the core on each pass, so a result with a count of zero
			// yields an empty list. For each index, the original and linked events are fetched
			// with the flag false and true respectively.
			for (int i = 0; i < NativeMethods.GetQueryResultCount(r); i++)
				Results.Add(new IQueryResultEvents.Result { originalEvent = Event.Create(NativeMethods.GetQueryResultEvent(r, i, false)), linkedEvent = Event.Create(NativeMethods.GetQueryResultEvent(r, i, true)) });
		}

		public QueryResultType Type => QueryResultType.Events;
		public List<IQueryResultEvents.Result> Results { get; } = new List<IQueryResultEvents.Result>();
	}

	internal class QueryResultTransactions : IQueryResultTransactions
	{
		public unsafe QueryResultTransactions(ar* r)
		{
			for (int i = 0; i < NativeMethods.GetQueryResultCount(r); i++) Results.Add(new Transaction(r, i));
		}

		public QueryResultType Type => QueryResultType.Transactions;
		public List<ITransaction> Results { get; } = new List<ITransaction>();
	}

	/// <summary>A text transaction of a query result, copied from the core's result.</summary>
	internal class Transaction : ITransaction
	{
		public unsafe Transaction(ar* r, int i)
		{
			TransactionId = NativeMethods.GetTransactionId(r, i);
			TextSourceId = NativeMethods.GetTransactionTextSourceId(r, i);
			TextSourceName = NativeMethods.GetTransactionTextSourceName(r, i);
			TransactionStart = NativeMethods.GetTransactionStart(r, i);
			TransactionEnd = NativeMethods.GetTransactionEnd(r, i);
			// Each line's text and time are copied, so the transaction stays usable after the
			// core's result is gone.
			for (int line = 0; line < NativeMethods.GetTransactionLineCount(r, i); line++)
				Lines.Add(new TransactionLine(NativeMethods.GetTransactionLineText(r, i, line), NativeMethods.GetTransactionLineTime(r, i, line)));
		}

		public uint TransactionId { get; }
		public string TextSourceId { get; }
		public string TextSourceName { get; }
		public DateTime TransactionStart { get; }
		public DateTime TransactionEnd { get; }
		public List<ITransactionLine> Lines { get; } = new List<ITransactionLine>();
	}

	internal class TransactionLine : ITransactionLine
	{
		public TransactionLine(string text, DateTime timestamp) { Text = text; Timestamp = timestamp; }
		public string Text { get; }
		public DateTime Timestamp { get; }
	}
}
