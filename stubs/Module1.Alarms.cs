// STAND-IN: the native core's alarm entry points (see Module1.cs).
using Galrarel;
internal static unsafe partial class Module1
{
	public static SimAlarmRef ehe(ao* alarm) => Core.Get<SimAlarmRef>(alarm->h);
	public static void efz(SimAlarmRef alarm) => NativeMethods.SetAlarmAssigned(alarm, true);
	public static void ega(SimAlarmRef alarm) => NativeMethods.SetAlarmAssigned(alarm, false);
}
