/*
 * STAND-IN for the recorders' alarms: added, removed and triggered by the site, assigned by the SDK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorreVio;

namespace Galrarel
{
	internal class SimAlarm
	{
		public string Id = Guid.NewGuid().ToString(), Name, AssignedUser;
		public SimRecorder Recorder;
		public DateTime TriggerTime;
		public AlarmTriggerType TriggerType;
	}

	/// <summary>An alarm as one core instance references it.</summary>
	internal class SimAlarmRef { public SimAlarm Alarm; public int Acc; }

	internal partial class SimRecorder
	{
		public readonly List<SimAlarm> Alarms = new List<SimAlarm>();
		public SimAlarm Alarm(string id) { lock (Alarms) return Alarms.FirstOrDefault(a => a.Id == id); }
	}

	public static unsafe partial class SimulatedSite
	{
		/// <summary>Adds an alarm to a recorder, reported to its control centers; returns its id.</summary>
		public static string AddAlarm(string nvrUuid, string name)
		{
			var r = Recorder(nvrUuid);
			var a = new SimAlarm { Name = name, Recorder = r };
			lock (r.Alarms) r.Alarms.Add(a);
			Core.Raise<AlarmListAddDelegate>(r, cb => Core.WithString(a.Id, s => cb(s)));
			return a.Id;
		}

		/// <summary>Removes an alarm from a recorder, reported to its control centers.</summary>
		public static void RemoveAlarm(string nvrUuid, string alarmId)
		{
			var r = Recorder(nvrUuid);
			lock (r.Alarms) r.Alarms.RemoveAll(a => a.Id == alarmId);
			Core.Raise<AlarmListRemoveDelegate>(r, cb => Core.WithString(alarmId, s => cb(s)));
		}

		/// <summary>Triggers an alarm: the recorder records AlarmTriggered and the alarm's info changes.</summary>
		public static void TriggerAlarm(string nvrUuid, string alarmId, AlarmTriggerType type = AlarmTriggerType.Manual)
		{
			var a = Recorder(nvrUuid).Alarm(alarmId);
			a.TriggerTime = DateTime.UtcNow;
			a.TriggerType = type;
			NativeMethods.RecordAlarm(a, EventType.AlarmTriggered, a.Name + " triggered", "TriggerType", type, "TriggerTimeStamp", a.TriggerTime);
		}
	}

	internal static unsafe partial class NativeMethods
	{
		/// <summary>Adds a recorder connection's alarm list callbacks, then reports its alarms through them.</summary>
		public static void ListenAlarms(int conn, AlarmListAddDelegate alarmListAdd, AlarmListRemoveDelegate alarmListRemove)
		{
			Core.Listen(conn, alarmListAdd, alarmListRemove);
			var r = Rec(conn);
			lock (r.Alarms) foreach (var a in r.Alarms) Core.RaiseOn<AlarmListAddDelegate>(conn, cb => Core.WithString(a.Id, s => cb(s)));
		}

		public static ao OpenAlarm(int nvrConn, string alarmId) => new ao { h = Core.Add(new SimAlarmRef { Alarm = Rec(nvrConn).Alarm(alarmId), Acc = Core.AccOf(nvrConn) }) };
		public static int ConnectAlarm(int nvrConn, ao* alarm, AlarmInfoChangeDelegate infoChange) => Core.Connect(Core.AccOf(nvrConn), Core.Get<SimAlarmRef>(alarm->h).Alarm, infoChange);
		public static string GetAlarmName(ao* alarm) => Core.Get<SimAlarmRef>(alarm->h).Alarm?.Name;

		/// <summary>Assigns the alarm to the user logged in from the caller's core instance, or unassigns it; refused when nobody is.</summary>
		public static void SetAlarmAssigned(SimAlarmRef alarm, bool assign)
		{
			SimAlarm a = alarm.Alarm;
			string user;
			lock (a.Recorder.Sessions) if (!a.Recorder.Sessions.TryGetValue(alarm.Acc, out user)) return;
			a.AssignedUser = assign ? user : null;
			if (assign) RecordAlarm(a, EventType.AlarmAssigned, a.Name + " assigned to " + user, "UserId", user, "UserName", user);
			else Core.Raise<AlarmInfoChangeDelegate>(a, cb => cb());
		}

		/// <summary>The recorder records an alarm event, then the alarm's info changes on every connection.</summary>
		internal static void RecordAlarm(SimAlarm a, EventType type, string message, string key1, object value1, string key2, object value2)
		{
			var e = new SimEvent { Type = type, Name = type.ToString(), Message = message };
			e.Fields["AlarmId"] = a.Id;
			e.Fields["AlarmName"] = a.Name;
			e.Fields[key1] = value1;
			e.Fields[key2] = value2;
			a.Recorder.Record(e);
			Core.Raise<AlarmInfoChangeDelegate>(a, cb => cb());
		}
	}
}
