// STAND-IN: the native core's export entry points (see Module1.cs).
using Galrarel;
internal static unsafe partial class Module1
{
	public static object evv(gm* export) { throw new System.NotImplementedException(); }
	public static int evo(object export) { throw new System.NotImplementedException(); }
	public static int evp(object export) { throw new System.NotImplementedException(); }
	public static int evq(object export) { throw new System.NotImplementedException(); }
	public static int evr(object export) { throw new System.NotImplementedException(); }
	public static int evs(object export) { throw new System.NotImplementedException(); }
	public static int evu(object export) { throw new System.NotImplementedException(); }
}
