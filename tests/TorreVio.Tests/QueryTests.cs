/*
 * Tests event and transaction queries on a simulated recorder. Execute builds QueryParams for the
 * recorder, lets the test adjust them, then creates and runs the query. Each (result, state) pair
 * that ResultReceived delivers is added to m_got under a lock. Find waits for the single result of
 * a regular query and returns its events, and Messages reduces them to their messages. The tests
 * cover completion of a regular query, each search filter, a continuable query that keeps sending
 * until it is cancelled, and failures reported through ErrorOccurred.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Galrarel;
using Xunit;

namespace TorreVio.Tests
{
	public class QueryTests : SiteTest
	{
		/// <summary>
		/// m_got is written on the callback thread and read by the test. Both sides lock it, and
		/// Got returns a copy, so assertions can iterate while results still arrive.
		/// </summary>
		readonly List<(IQueryResult Result, QueryState State)> m_got = new List<(IQueryResult, QueryState)>();
		(IQueryResult Result, QueryState State)[] Got { get { lock (m_got) return m_got.ToArray(); } }

		/// <summary>
		/// set runs after the defaults, so it can override DataStoreUuid, as the failure test does.
		/// Execute must return Success even for a query that fails later; those failures come
		/// through ErrorOccurred and a Failure state.
		/// </summary>
		IQuery Execute(QuerySearch search, Action<QueryParams> set = null, QueryType type = QueryType.Regular, VoidHandler error = null)
		{
			var p = new QueryParams { DataStoreUuid = NvrUuid, Search = search, Type = type };
			set?.Invoke(p);
			IQuery q = Acc.CreateQuery(p);
			q.ResultReceived += (r, s) => { lock (m_got) m_got.Add((r, s)); };
			q.ErrorOccurred += error;
			Assert.Equal(AvgError.Success, q.Execute());
			return q;
		}

		/// <summary>Runs a regular event query and returns its results.</summary>
		List<IQueryResultEvents.Result> Find(QuerySearch search, Action<QueryParams> set = null)
		{
			// WaitFor polls until exactly one result is present. SingleOrDefault throws if there
			// are several. The query is disposed once its events are read.
			using (IQuery q = Execute(search, set))
				return ((IQueryResultEvents)WaitFor(() => q.GetQueryResults(true).SingleOrDefault())).Results;
		}

		string[] Messages(QuerySearch search, Action<QueryParams> set = null) => Find(search, set).Select(r => r.originalEvent.Message).ToArray();

		[Fact]
		public void QuerySendsTheRecordedEvents()
		{
			SimulatedSite.RaiseEvent(NvrUuid, EventType.DeviceNoData, "no data", ("DeviceId", "cam1"));
			SimulatedSite.RaiseEvent(NvrUuid, EventType.SystemPluginLoadError, "plugin", ("PluginName", "lpr"));
			using (IQuery q = Execute(QuerySearch.EventsAll))
			{
				// A regular query does not implement the continuable interface.
				Assert.False(q is IQueryContinuable);
				Assert.True(WaitFor(() => Got.Length == 1));
				Assert.Equal(QueryState.Completed, Got[0].State);
				Assert.Equal((QueryState.Completed, AvgError.Success), (q.State, q.Error));
				var results = Assert.IsAssignableFrom<IQueryResultEvents>(Got[0].Result).Results;
				Assert.Equal(new[] { "no data", "plugin" }, results.Select(r => r.originalEvent.Message));
				Assert.Equal("lpr", ((IEventSystemPluginLoadError)results[1].originalEvent).PluginName);
				// GetQueryResults(true) returns the very object passed to ResultReceived, while
				// GetQueryResults(false) yields nothing here.
				Assert.Same(Got[0].Result, Assert.Single(q.GetQueryResults(true)));
				Assert.Empty(q.GetQueryResults(false));
			}
		}

		[Fact]
		public void EachSearchSelectsItsEventsAndTransactions()
		{
			SimulatedSite.RaiseEvent(NvrUuid, EventType.DeviceNoData, "no data", ("DeviceId", "cam1"));
			uint id = SimulatedSite.AddTransaction(NvrUuid, "till-1", "1 coffee");
			SimulatedSite.RaiseEvent(NvrUuid, EventType.DeviceRecordingStarted, "rec cam1", ("DeviceId", "cam1"));
			SimulatedSite.RaiseEvent(NvrUuid, EventType.DeviceRecordingStarted, "rec cam2", ("DeviceId", "cam2"));
			SimulatedSite.RaiseEvent(NvrUuid, EventType.DeviceRecordingStopped, "stop cam1", ("DeviceId", "cam1"));
			// The pause puts `later` strictly after the earlier events and before "disk".
			Thread.Sleep(20);
			DateTime later = DateTime.UtcNow;
			SimulatedSite.RaiseEvent(NvrUuid, EventType.StorageLowDiskSpace, "disk", ("VolumeRoot", "/data"));

			Assert.Equal(8, Find(QuerySearch.EventsAll).Count);
			Assert.Equal(new[] { "disk" }, Messages(QuerySearch.EventsStartTime, p => p.StartTime = later));
			// The window ends at `later`, so "disk", raised after it, is left out.
			Assert.Equal(7, Find(QuerySearch.EventsStartTime, p => { p.StartTime = later.AddMinutes(-1); p.EndTime = later; }).Count);
			Assert.Equal(new[] { "rec cam1", "rec cam2" }, Messages(QuerySearch.EventsType, p => p.EventType = EventType.DeviceRecordingStarted));
			Assert.Equal(new[] { "disk" }, Messages(QuerySearch.EventsCategory, p => p.EventCategory = EventCategory.Storage));
			Assert.Equal(new[] { "no data", "rec cam1", "stop cam1" }, Messages(QuerySearch.EventsDeviceId, p => p.DeviceId = "cam1"));
			// Only cam2's recording has no stop event, so it alone is still active.
			Assert.Equal(new[] { "rec cam2" }, Messages(QuerySearch.EventsActive));
			var recordings = Find(QuerySearch.RecordingEvents);
			// Each recording start carries its stop as linkedEvent; cam2 has none, so its linked
			// message is null.
			Assert.Equal(new[] { ("rec cam1", "stop cam1"), ("rec cam2", null) }, recordings.Select(r => (r.originalEvent.Message, r.linkedEvent?.Message)));

			using (IQuery q = Execute(QuerySearch.Transactions, p => p.TextSourceId = "till-1"))
			{
				var t = Assert.Single(((IQueryResultTransactions)WaitFor(() => q.GetQueryResults(true).SingleOrDefault())).Results);
				Assert.Equal((id, "till-1"), (t.TransactionId, t.TextSourceId));
				Assert.Equal("1 coffee", Assert.Single(t.Lines).Text);
				// The line's timestamp must lie within the transaction's start and end.
				Assert.True(t.TransactionStart <= t.Lines[0].Timestamp && t.Lines[0].Timestamp <= t.TransactionEnd);
			}
		}

		[Fact]
		public void ContinuableQuerySendsChangesUntilCancelled()
		{
			SimulatedSite.RaiseEvent(NvrUuid, EventType.DeviceNoData, "first");
			using (IQuery q = Execute(QuerySearch.EventsType, p => p.EventType = EventType.DeviceNoData, QueryType.Continuable))
			{
				// The first result holds the event recorded before the query ran. "other" has a
				// different type, so only "second" arrives next.
				Assert.True(WaitFor(() => Got.Length == 1));
				SimulatedSite.RaiseEvent(NvrUuid, EventType.SystemPluginLoadError, "other");
				SimulatedSite.RaiseEvent(NvrUuid, EventType.DeviceNoData, "second");
				Assert.True(WaitFor(() => Got.Length == 2));
				Assert.Equal(new[] { "first", "second" }, Got.Select(g => ((IQueryResultEvents)g.Result).Results.Single().originalEvent.Message));
				// Results of a continuable query report Executing, not Completed.
				Assert.All(Got, g => Assert.Equal(QueryState.Executing, g.State));
				Assert.Equal(AvgError.Success, ((IQueryContinuable)q).Serialize(out string serialized));
				// The serialized query contains the recorder's UUID.
				Assert.Contains(NvrUuid, serialized);

				Assert.Equal(AvgError.Success, q.Cancel());
				Assert.Equal(QueryState.Cancelled, q.State);
				SimulatedSite.RaiseEvent(NvrUuid, EventType.DeviceNoData, "after cancel");
				// The sleep gives a late delivery time to show up; the count must stay at 2 after
				// the cancel.
				Thread.Sleep(200);
				Assert.Equal(2, Got.Length);
				// Cancelling an already cancelled query returns InvalidState.
				Assert.Equal(AvgError.InvalidState, q.Cancel());
			}
		}

		/// <summary>
		/// An unknown store gives NotFound; a known store with the Unknown search gives
		/// InvalidParameter. In both cases a single result with state Failure is sent.
		/// </summary>
		[Theory]
		[InlineData(false, QuerySearch.EventsAll, AvgError.NotFound)]
		[InlineData(true, QuerySearch.Unknown, AvgError.InvalidParameter)]
		public void FailingQueryRaisesErrorOccurred(bool knownStore, QuerySearch search, AvgError error)
		{
			int errors = 0;
			// Interlocked is used because the handler runs on a thread other than the test's.
			using (IQuery q = Execute(search, p => p.DataStoreUuid = knownStore ? NvrUuid : "no-such-store", error: () => Interlocked.Increment(ref errors)))
			{
				Assert.True(WaitFor(() => errors == 1));
				Assert.Equal((QueryState.Failure, error), (q.State, q.Error));
				Assert.Equal(QueryState.Failure, Assert.Single(Got).State);
			}
		}
	}
}
