/*
 * STAND-IN for the text sources of the simulated recorders (see SimulatedSite.cs).
 */
using System.Linq;
using TorreVio;

namespace Galrarel
{
	public static unsafe partial class SimulatedSite
	{
		/// <summary>Adds a text source to a recorder, reported to its data stores; returns its id.</summary>
		public static string AddTextSource(string nvrUuid, string name)
		{
			var r = Recorder(nvrUuid);
			var t = new SimTextSource { Name = name, Store = r };
			lock (r.TextSources) r.TextSources.Add(t);
			Core.Raise<TextSourceListAddDelegate>(r, cb => Core.WithString(t.Id, s => cb(s)));
			return t.Id;
		}

		/// <summary>Deletes a text source, whose data stay (DeletedWithData): raises its info change and its removal from the recorder.</summary>
		public static void RemoveTextSource(string nvrUuid, string textSourceId)
		{
			var r = Recorder(nvrUuid);
			SimTextSource t;
			lock (r.TextSources)
			{
				t = r.TextSources.First(x => x.Id == textSourceId);
				r.TextSources.Remove(t);
			}
			t.State = TextSourceState.DeletedWithData;
			Core.Raise<TextSourceInfoChangeDelegate>(t, cb => cb());
			Core.Raise<TextSourceListRemoveDelegate>(r, cb => Core.WithString(t.Id, s => cb(s)));
		}
	}

	internal static unsafe partial class NativeMethods
	{
		/// <summary>Connects a text source's callbacks; returns the connection (0 when unknown).</summary>
		public static int ConnectTextSource(int dataStoreConn, string textSourceId, TextSourceInfoChangeDelegate infoChange)
		{
			var ds = Store(dataStoreConn);
			SimTextSource t;
			lock (ds.TextSources) t = ds.TextSources.FirstOrDefault(x => x.Id == textSourceId);
			return t == null ? 0 : Core.Connect(Core.AccOf(dataStoreConn), t, infoChange);
		}

		static SimTextSource Text(int conn) => (SimTextSource)Core.Target(conn);

		/// <summary>Whether the text source is still in its data store's list.</summary>
		public static bool GetTextSourceValid(int conn)
		{
			var t = Text(conn);
			if (t == null) return false;
			lock (t.Store.TextSources) return t.Store.TextSources.Contains(t);
		}

		public static string GetTextSourceNvrUuid(int conn) => (Text(conn).Store as SimRecorder)?.Uuid ?? "";
		public static string GetTextSourceDataStoreUuid(int conn) => Text(conn).Store.Uuid;
		public static string GetTextSourceName(int conn) => Text(conn).Name;
		public static int GetTextSourceState(int conn) => (int)Text(conn).State;
	}
}
