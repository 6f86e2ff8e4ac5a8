/*
 * Tests event streaming from the simulated recorder. A started streamer passes every recorded
 * event to NewEvent until Stop. Every EventType except Unknown also arrives as its own IEvent
 * interface. The second test uses reflection to find each type's interface "TorreVio.IEvent<type>"
 * and fills each of its properties with a sample value through Fill/Sample. It raises the event
 * with those fields, then compares each streamed event's properties back through Check, using the
 * same dotted names. m_events is filled from the streamer's thread, so it is read only through
 * Received, under its lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using Galrarel;
using Xunit;

namespace TorreVio.Tests
{
	public class EventTests : SiteTest
	{
		readonly List<IEvent> m_events = new List<IEvent>();
		/// <summary>
		/// Copies the list under the lock, so assertions work on a snapshot.
		/// </summary>
		IEvent[] Received { get { lock (m_events) return m_events.ToArray(); } }

		IEventStreamer StartStreamer()
		{
			IEventStreamer streamer = Acc.CreateEventStreamer();
			streamer.NewEvent += e => { lock (m_events) m_events.Add(e); };
			streamer.Start();
			return streamer;
		}

		[Fact]
		public void StartedStreamerDeliversRecordedEventsUntilStopped()
		{
			using (IEventStreamer streamer = StartStreamer())
			{
				string alarmId = SimulatedSite.AddAlarm(NvrUuid, "Door forced");
				SimulatedSite.TriggerAlarm(NvrUuid, alarmId, AlarmTriggerType.Rule);
				uint id = SimulatedSite.AddTransaction(NvrUuid, "till-1", "1 coffee", "total 2.50");
				// Five events: the alarm trigger, then the transaction's start, its two lines, and
				// its end.
				Assert.True(WaitFor(() => Received.Length == 5));
				IEvent[] ev = Received;
				var alarm = Assert.IsAssignableFrom<IEventAlarmTriggered>(ev[0]);
				Assert.Equal((alarmId, "Door forced", AlarmTriggerType.Rule, EventCategory.Alarm, NvrUuid), (alarm.AlarmId, alarm.AlarmName, alarm.TriggerType, alarm.Category, alarm.NvrUuid));
				var start = Assert.IsAssignableFrom<IEventDeviceTextTransactionStart>(ev[1]);
				Assert.Equal(("till-1", EventLinkMode.Start, EventType.DeviceTextTransactionEnd), (start.TextSourceId, start.LinkMode, start.LinkedEventType));
				var line = Assert.IsAssignableFrom<IEventDeviceTextSourceEvent>(ev[3]);
				// ev[3] is the second line, "total 2.50", which carries the transaction id
				// AddTransaction returned.
				Assert.Equal(((ulong)id, 2, "total 2.50"), (line.TransactionId, line.LineNumber, line.Message));
				var end = Assert.IsAssignableFrom<IEventDeviceTextTransactionEnd>(ev[4]);
				Assert.Equal((EventLinkMode.End, EventType.DeviceTextTransactionStart), (end.LinkMode, end.LinkedEventType));
				Assert.True(start.TimeStamp <= end.TimeStamp);
				foreach (IDisposable e in ev) e.Dispose();

				streamer.Stop();
				SimulatedSite.RaiseEvent(NvrUuid, EventType.SystemPluginLoadError, "after stop");
				// Gives a wrongly delivered event time to arrive; the count must stay at 5.
				Thread.Sleep(200);
				Assert.Equal(5, Received.Length);
			}
		}

		[Fact]
		public void EachEventTypeArrivesAsItsInterfaceWithItsFields()
		{
			var sent = new Dictionary<EventType, Dictionary<string, object>>();
			using (StartStreamer())
			{
				// Unknown is skipped, as it has no event interface of its own.
				foreach (EventType type in Enum.GetValues(typeof(EventType)).Cast<EventType>().Where(t => t != EventType.Unknown))
				{
					var fields = sent[type] = new Dictionary<string, object>();
					foreach (PropertyInfo p in Properties(Interface(type))) Fill(fields, p.Name, p.PropertyType);
					SimulatedSite.RaiseEvent(NvrUuid, type, "message " + type, fields.Select(f => (f.Key, f.Value)).ToArray());
				}
				Assert.True(WaitFor(() => Received.Length == sent.Count));
			}
			foreach (IEvent e in Received)
			{
				Type i = Interface(e.Type);
				Assert.IsAssignableFrom(i, e);
				// The expected category is the suffix of the single inherited interface named
				// "IEventCategory...", e.g. IEventCategoryAlarm gives "Alarm".
				string category = i.GetInterfaces().Single(c => c.Name.StartsWith("IEventCategory")).Name.Substring("IEventCategory".Length);
				Assert.Equal(("message " + e.Type, e.Type.ToString(), NvrUuid, category), (e.Message, e.Name, e.NvrUuid, e.Category.ToString()));
				foreach (PropertyInfo p in Properties(i)) Check(sent[e.Type], p.Name, p.PropertyType, p.GetValue(e));
			}
		}

		/// <summary>
		/// Returns null if no interface with that name exists in the assembly that defines IEvent.
		/// </summary>
		static Type Interface(EventType type) => typeof(IEvent).Assembly.GetType("TorreVio.IEvent" + type);
		/// <summary>
		/// The interface's own properties plus those of every interface it extends, with IEvent's
		/// common ones left out.
		/// </summary>
		static IEnumerable<PropertyInfo> Properties(Type i) => i.GetInterfaces().Append(i).Where(t => t != typeof(IEvent)).SelectMany(t => t.GetProperties());

		/// <summary>A distinct value per field; an interface-typed field is sent as its parts ("Smtp.ServerAddress").</summary>
		static void Fill(Dictionary<string, object> fields, string name, Type t)
		{
			// Nested interfaces are flattened recursively, so only non-interface values are ever
			// stored.
			if (t.IsInterface) foreach (PropertyInfo p in t.GetProperties()) Fill(fields, name + "." + p.Name, p.PropertyType);
			else fields[name] = Sample(t, name);
		}

		static object Sample(Type t, string name)
		{
			// A string field's sample is its own dotted name, so every string differs.
			if (t == typeof(string)) return name;
			// A ValueType property also gets the DateTime sample.
			if (t == typeof(DateTime) || t == typeof(ValueType)) return new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
			if (t == typeof(TimeSpan)) return TimeSpan.FromSeconds(7);
			if (t == typeof(bool)) return true;
			// Takes the largest defined value, so an enum's default value is not what is sent.
			if (t.IsEnum) return Enum.GetValues(t).Cast<object>().Max();
			if (t == typeof(IPAddress)) return IPAddress.Loopback;
			if (t == typeof(NetworkInterfaceAddress)) return new NetworkInterfaceAddress { Address = IPAddress.Loopback, SubnetMask = IPAddress.Broadcast };
			// Assumes a list type with a parameterless constructor, holding one sample of its
			// element type.
			if (t.IsGenericType)
			{
				var list = (IList)Activator.CreateInstance(t);
				list.Add(Sample(t.GetGenericArguments()[0], name));
				return list;
			}
			// Any other type, in practice the numeric ones, gets 7 converted to it.
			return Convert.ChangeType(7, t);
		}

		static void Check(Dictionary<string, object> fields, string name, Type t, object value)
		{
			// Walks the same dotted names as Fill, reading nested values from the returned
			// objects.
			if (!t.IsInterface) Assert.Equal(fields[name], value);
			else foreach (PropertyInfo p in t.GetProperties()) Check(fields, name + "." + p.Name, p.PropertyType, p.GetValue(value));
		}
	}
}
