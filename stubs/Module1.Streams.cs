// STAND-IN: the native core's stream group entry points (see Module1.cs).
using Galrarel;
internal static unsafe partial class Module1
{
	public static object fmz(StreamGroupRef* group) => Core.Get<SimStreamGroup>(group->h);
	public static int fmu(object group) => (int)((SimStreamGroup)group).Mode;
}
