/*
 * Checks how the recorder's alarms reach a control center. Added and removed alarms raise AlarmAdd
 * and AlarmRemove and show up in the lookups. Assigning and triggering an alarm raise its
 * InfoChanged and stream events. A second control center that is disposed gets no further
 * InfoChanged on its alarm objects. Each step changes the site through SimulatedSite and then
 * waits with WaitFor, because the core reports changes asynchronously.
 */
using System.Collections.Generic;
using System.Linq;
using Galrarel;
using Xunit;

namespace TorreVio.Tests
{
	public class AlarmTests : SiteTest
	{
		[Fact]
		public void AlarmsAreReportedFoundAndRemoved()
		{
			var added = new List<string>();
			var removed = new List<string>();
			Nvr.AlarmAdd += added.Add;
			Nvr.AlarmRemove += removed.Add;
			Assert.False(Nvr.HasAlarms);
			string door = SimulatedSite.AddAlarm(NvrUuid, "Door forced");
			string glass = SimulatedSite.AddAlarm(NvrUuid, "Glass break");
			Assert.True(WaitFor(() => added.Count == 2));
			// The ids arrive in the order the alarms were added, door first.
			Assert.Equal(new[] { door, glass }, added);
			Assert.True(Nvr.HasAlarms);
			Assert.Equal(2, Nvr.Alarms.Count);
			// Both lookups hand back the very same object, not merely equal ones.
			Assert.Same(Nvr.GetAlarmById(glass), Nvr.GetAlarmByName("Glass break"));
			Assert.Null(Nvr.GetAlarmById("no-such-alarm"));
			Assert.Null(Nvr.GetAlarmByName("No such alarm"));
			SimulatedSite.RemoveAlarm(NvrUuid, door);
			// The lookups below run only after the removal has been reported, since it arrives
			// asynchronously.
			Assert.True(WaitFor(() => removed.Contains(door)));
			Assert.Null(Nvr.GetAlarmById(door));
			Assert.Null(Nvr.GetAlarmByName("Door forced"));
			Assert.Same(Nvr.GetAlarmById(glass), Nvr.Alarms.Single());
		}

		[Fact]
		public void AssigningAndTriggeringChangeTheAlarm()
		{
			SimulatedSite.AddUser(NvrUuid, "guard", "s3cret");
			string id = SimulatedSite.AddAlarm(NvrUuid, "Door forced");
			IAlarm alarm = WaitFor(() => Nvr.GetAlarmById(id));
			int changes = 0;
			alarm.InfoChanged += () => changes++;
			var streamed = new List<IEvent>();
			IEventStreamer streamer = Acc.CreateEventStreamer();
			streamer.NewEvent += e => { lock (streamed) streamed.Add(e); };
			streamer.Start();
			// Nobody is logged in from this control center: the recorder refuses.
			alarm.AssignAlarm();

			Assert.Equal(LoginResult.Successful, Nvr.Login("guard", "s3cret"));
			alarm.AssignAlarm();
			// The count reaching exactly 1 here shows that the refused assign above raised no
			// InfoChanged.
			Assert.True(WaitFor(() => changes == 1));
			alarm.UnassignAlarm();
			Assert.True(WaitFor(() => changes == 2));

			SimulatedSite.TriggerAlarm(NvrUuid, id, AlarmTriggerType.Rule);
			Assert.True(WaitFor(() => changes == 3));
			// The count stops at 2: the assignment and the trigger. So the unassign streams
			// nothing, and streamed[1] is the trigger.
			Assert.True(WaitFor(() => { lock (streamed) return streamed.Count == 2; }));
			var assigned = (IEventAlarmAssigned)streamed[0];
			Assert.Equal("guard", assigned.UserName);
			var triggered = (IEventAlarmTriggered)streamed[1];
			Assert.Equal(id, triggered.AlarmId);
			Assert.Equal(AlarmTriggerType.Rule, triggered.TriggerType);
			streamer.Dispose();
		}

		[Fact]
		public void InfoChangedIsDroppedOnceTheControlCenterIsGone()
		{
			string id = SimulatedSite.AddAlarm(NvrUuid, "Door forced");
			IAlarm alarm = WaitFor(() => Nvr.GetAlarmById(id));
			// A control center created later is told of the alarm the recorder already has.
			IGalrarelControlCenter other = new GalrarelSdk().CreateInstance(new SdkInitParams { ServiceMode = true });
			INvr otherNvr = WaitFor(() => other.GetNvr(NvrUuid));
			IAlarm gone = WaitFor(() => otherNvr.Alarms.SingleOrDefault());
			Assert.NotNull(gone);
			int live = 0, dropped = 0;
			alarm.InfoChanged += () => live++;
			gone.InfoChanged += () => dropped++;
			other.Dispose();
			// Both triggers reach the live alarm, while the handler on the disposed center's alarm
			// must stay at 0.
			SimulatedSite.TriggerAlarm(NvrUuid, id);
			SimulatedSite.TriggerAlarm(NvrUuid, id);
			// The second trigger reaches the live alarm after the first reached every connection.
			Assert.True(WaitFor(() => live == 2));
			Assert.Equal(0, dropped);
		}
	}
}
