// STAND-IN: the native core's stream group entry points (see Module1.cs).
using Galrarel;
internal static unsafe partial class Module1
{
	public static object fmz(StreamGroupRef* group) { throw new System.NotImplementedException(); }
	public static int fmu(object group) { throw new System.NotImplementedException(); }
}
