// STAND-IN: the native core's alarm entry points (see Module1.cs).
using Galrarel;
internal static unsafe partial class Module1
{
	public static object ehe(ao* alarm) { throw new System.NotImplementedException(); }
	public static void efz(object alarm) { throw new System.NotImplementedException(); }
	public static void ega(object alarm) { throw new System.NotImplementedException(); }
}
