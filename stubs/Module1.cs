/*
 * STAND-IN for the native core's obfuscated entry points that the wrapper calls by name; each
 * takes the meaning its call sites give.
 */
using Galrarel;

internal static unsafe partial class Module1
{
	/// <summary>Shuts the core down: fails while a core instance is still open.</summary>
	public static int enq() => NativeMethods.LiveCores == 0 ? 0 : (int)TorreVio.AvgError.InstancesOpen;

	public static SimDataStore epu(int* dataStore) => Core.Get<SimDataStore>(*dataStore);
	public static int eol(SimDataStore dataStore) => dataStore.Class;
}
