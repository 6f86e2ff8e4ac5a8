/*
 * STAND-IN for the recorders' event streams and event database: each recorded event goes to the
 * started streamers of every core instance and to the running continuable queries; queries search
 * the events (and text transactions) a recorder has recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TorreVio;

namespace Galrarel
{
	internal class SimStreamer { public volatile bool Started; }

	internal class SimTransaction
	{
		public uint Id;
		public string TextSourceId, TextSourceName;
		public DateTime Start, End;
		public readonly List<(string Text, DateTime Time)> Lines = new List<(string, DateTime)>();
	}

	internal class SimQuery
	{
		public string Store, DeviceId, TextSourceId;
		public QuerySearch Search;
		public QueryType Type;
		public DateTime Start, End;
		public EventType EventType;
		public EventCategory Category;
		public volatile QueryState State;
		public AvgError Error;
		public readonly HashSet<object> Sent = new HashSet<object>();
	}

	internal class SimQueryResult { public QueryResultType Type; public readonly List<object> Items = new List<object>(); }

	internal unsafe partial class SimRecorder
	{
		public readonly List<SimTransaction> Transactions = new List<SimTransaction>();

		partial void OnRecorded(SimEvent e)
		{
			lock (Events) NativeMethods.Link(this, e);
			foreach (var s in Core.All<SimStreamer>())
				Core.Raise<NewEventDelegate>(s, cb => { if (!s.Started) return; var a = new aw { h = Core.Add(e) }; cb(&a); Core.Remove(a.h); });
			foreach (var q in Core.All<SimQuery>().Where(q => q.Type == QueryType.Continuable && q.Store == Uuid))
				Core.Post(() => NativeMethods.RunQuery(q, true));
		}
	}

	public static partial class SimulatedSite
	{
		static int s_lastTransaction;

		/// <summary>The recorder records an event of any type; fields are named after the event interface's properties ("Part.Property" for a part, e.g. "Smtp.ServerAddress").</summary>
		public static void RaiseEvent(string nvrUuid, EventType type, string message, params (string Name, object Value)[] fields)
		{
			var e = new SimEvent { Type = type, Name = type.ToString(), Message = message };
			foreach (var f in fields) e.Fields[f.Name] = f.Value;
			Recorder(nvrUuid).Record(e);
		}

		/// <summary>A text source sends a transaction: the recorder records its start, one event per line and its end; returns its id.</summary>
		public static uint AddTransaction(string nvrUuid, string textSourceId, params string[] lines)
		{
			var r = Recorder(nvrUuid);
			SimTextSource ts;
			lock (r.TextSources) ts = r.TextSources.FirstOrDefault(s => s.Id == textSourceId);
			var t = new SimTransaction { Id = (uint)Interlocked.Increment(ref s_lastTransaction), TextSourceId = textSourceId, TextSourceName = ts?.Name };
			SimEvent Text(EventType type, string message)
			{
				var e = new SimEvent { Type = type, Name = type.ToString(), Message = message };
				e.Fields["TextSourceId"] = textSourceId;
				return e;
			}
			var start = Text(EventType.DeviceTextTransactionStart, "Transaction " + t.Id + " started");
			t.Start = start.Time;
			r.Record(start);
			for (int i = 0; i < lines.Length; i++)
			{
				var e = Text(EventType.DeviceTextSourceEvent, lines[i]);
				e.Fields["TransactionId"] = (ulong)t.Id;
				e.Fields["LineNumber"] = i + 1;
				t.Lines.Add((lines[i], e.Time));
				r.Record(e);
			}
			var end = Text(EventType.DeviceTextTransactionEnd, "Transaction " + t.Id + " ended");
			t.End = end.Time;
			lock (r.Transactions) r.Transactions.Add(t);
			r.Record(end);
			return t.Id;
		}
	}

	internal static unsafe partial class NativeMethods
	{
		#region Events
		/// <summary>Start event types and the end types linked to them.</summary>
		static readonly Dictionary<EventType, EventType> s_ends = new Dictionary<EventType, EventType>
		{
			[EventType.DeviceRecordingStarted] = EventType.DeviceRecordingStopped,
			[EventType.DeviceTextTransactionStart] = EventType.DeviceTextTransactionEnd,
			[EventType.StorageBackupStarted] = EventType.StorageBackupEnded,
		};

		/// <summary>The recorder marks starts and ends, and links an end to the latest open start of its kind (same device and text source).</summary>
		internal static void Link(SimRecorder r, SimEvent e)
		{
			if (s_ends.ContainsKey(e.Type)) e.LinkMode = EventLinkMode.Start;
			if (!s_ends.ContainsValue(e.Type)) return;
			e.LinkMode = EventLinkMode.End;
			e.Linked = e.Linked ?? r.Events.LastOrDefault(s => s.LinkMode == EventLinkMode.Start && s.Linked == null && s_ends.TryGetValue(s.Type, out var end) && end == e.Type
				&& Equals(Field(s, "DeviceId"), Field(e, "DeviceId")) && Equals(Field(s, "TextSourceId"), Field(e, "TextSourceId")));
			if (e.Linked != null) e.Linked.Linked = e;
		}

		static object Field(SimEvent e, string name) => e.Fields.TryGetValue(name, out var v) ? v : null;
		static SimEvent Ev(aw e) => Core.Get<SimEvent>(e.h);

		public static int CreateEventStreamer() => Core.Add(new SimStreamer());
		public static void SetEventStreamerStarted(int conn, bool started) => ((SimStreamer)Core.Target(conn)).Started = started;
		public static aw CopyEvent(aw* e) => new aw { h = Core.Add(Ev(*e)) };
		public static int GetEventType(aw e) => (int)Ev(e).Type;
		public static string GetEventNvrUuid(aw e) => Ev(e).NvrUuid;
		public static DateTime GetEventTime(aw e) => Ev(e).Time;
		public static string GetEventName(aw e) => Ev(e).Name;
		public static string GetEventMessage(aw e) => Ev(e).Message;
		public static int GetEventLinkMode(aw e) => (int)Ev(e).LinkMode;
		public static int GetEventLinkedType(aw e) => (int)(Ev(e).Linked?.Type ?? (s_ends.TryGetValue(Ev(e).Type, out var end) ? end : EventType.Unknown));
		public static object GetEventField(aw e, string name) => Field(Ev(e), name);
		#endregion

		#region Queries
		public static int CreateQuery(string dataStoreUuid, int search, int type, DateTime start, DateTime end, string deviceId, int eventType, int category, string textSourceId)
			=> Core.Add(new SimQuery { Store = dataStoreUuid, Search = (QuerySearch)search, Type = (QueryType)type, Start = start, End = end, DeviceId = deviceId, EventType = (EventType)eventType, Category = (EventCategory)category, TextSourceId = textSourceId });

		static SimQuery Query(int conn) => (SimQuery)Core.Target(conn);
		public static int GetQueryState(int conn) => (int)Query(conn).State;
		public static int GetQueryError(int conn) => (int)Query(conn).Error;

		public static int ExecuteQuery(int conn)
		{
			var q = Query(conn);
			q.Error = AvgError.Success;
			q.State = QueryState.Executing;
			Core.Post(() => RunQuery(q, false));
			return (int)AvgError.Success;
		}

		public static int CancelQuery(int conn)
		{
			var q = Query(conn);
			if (q.State != QueryState.Executing) return (int)AvgError.InvalidState;
			q.State = QueryState.Cancelled;
			return (int)AvgError.Success;
		}

		/// <summary>The query and how far it has got (the number of items sent).</summary>
		public static string SerializeQuery(int conn)
		{
			var q = Query(conn);
			return string.Join(";", q.Store, q.Search, q.Type, q.Start.Ticks, q.End.Ticks, q.DeviceId, q.EventType, q.Category, q.TextSourceId, q.Sent.Count);
		}

		/// <summary>Runs a query on the dispatch thread and sends what it finds that was not sent yet; a delta only when something is new.</summary>
		internal static void RunQuery(SimQuery q, bool delta)
		{
			if (q.State != QueryState.Executing) return;
			if (!delta) q.Sent.Clear();
			var r = SimulatedSite.Recorder(q.Store);
			var res = new SimQueryResult { Type = q.Search == QuerySearch.Transactions ? QueryResultType.Transactions : QueryResultType.Events };
			if (r == null || q.Search == QuerySearch.Unknown)
			{
				q.Error = r == null ? AvgError.NotFound : AvgError.InvalidParameter;
				q.State = QueryState.Failure;
			}
			else res.Items.AddRange(Search(r, q).Where(q.Sent.Add));
			if (delta && res.Items.Count == 0) return;
			if (q.State == QueryState.Executing && q.Type == QueryType.Regular) q.State = QueryState.Completed;
			var state = q.State;
			Core.Raise<NewQueryResultDelegate>(q, cb => { var a = new ar { h = Core.Add(res) }; cb(&a, (IQuery.QueryState_t)state); Core.Remove(a.h); });
			if (state == QueryState.Failure) Core.Raise<QueryErrorDelegate>(q, cb => cb((AvgError_t)q.Error));
		}

		static List<object> Search(SimRecorder r, SimQuery q)
		{
			bool InRange(DateTime t) => (q.Start == default || t >= q.Start) && (q.End == default || t <= q.End);
			if (q.Search == QuerySearch.Transactions)
				lock (r.Transactions) return r.Transactions.Where(t => (q.TextSourceId == null || t.TextSourceId == q.TextSourceId) && InRange(t.Start)).ToList<object>();
			lock (r.Events) return r.Events.Where(e => q.Search == QuerySearch.EventsAll || InRange(e.Time) && Matches(q, e)).ToList<object>();
		}

		static bool Matches(SimQuery q, SimEvent e)
		{
			switch (q.Search)
			{
				case QuerySearch.EventsType: return e.Type == q.EventType;
				case QuerySearch.EventsCategory: return (int)e.Type >> 8 == (int)q.Category;
				case QuerySearch.EventsDeviceId: return Equals(Field(e, "DeviceId"), q.DeviceId);
				case QuerySearch.EventsActive: return e.LinkMode == EventLinkMode.Start && e.Linked == null;
				case QuerySearch.RecordingEvents: return e.Type == EventType.DeviceRecordingStarted;
				default: return true; // EventsStartTime: the time range alone
			}
		}

		static SimQueryResult Result(ar* r) => Core.Get<SimQueryResult>(r->h);
		static SimTransaction Tr(ar* r, int i) => (SimTransaction)Result(r).Items[i];
		public static int GetQueryResultType(ar* r) => (int)Result(r).Type;
		public static int GetQueryResultCount(ar* r) => Result(r).Items.Count;

		/// <summary>A new ref to a result's event, or to the event linked to it (0 when none).</summary>
		public static aw GetQueryResultEvent(ar* r, int i, bool linked)
		{
			var e = (SimEvent)Result(r).Items[i];
			if (linked) e = e.Linked;
			return new aw { h = e == null ? 0 : Core.Add(e) };
		}

		public static uint GetTransactionId(ar* r, int i) => Tr(r, i).Id;
		public static string GetTransactionTextSourceId(ar* r, int i) => Tr(r, i).TextSourceId;
		public static string GetTransactionTextSourceName(ar* r, int i) => Tr(r, i).TextSourceName;
		public static DateTime GetTransactionStart(ar* r, int i) => Tr(r, i).Start;
		public static DateTime GetTransactionEnd(ar* r, int i) => Tr(r, i).End;
		public static int GetTransactionLineCount(ar* r, int i) => Tr(r, i).Lines.Count;
		public static string GetTransactionLineText(ar* r, int i, int line) => Tr(r, i).Lines[line].Text;
		public static DateTime GetTransactionLineTime(ar* r, int i, int line) => Tr(r, i).Lines[line].Time;
		#endregion
	}
}
