// STAND-IN: the native core's export entry points (see Module1.cs).
using Galrarel;
internal static unsafe partial class Module1
{
	public static SimExport evv(gm* export) => Core.Get<SimExport>(export->h);
	public static int evo(SimExport export) => export.Start();
	public static int evp(SimExport export) => export.Stop();
	public static int evq(SimExport export) => export.Pause();
	public static int evr(SimExport export) => export.Resume();
	public static int evs(SimExport export) { lock (export) return (int)export.State; }
	public static IExport.ExportProgress_t evt(SimExport export) { lock (export) return export.Progress; }
	public static int evu(SimExport export) { lock (export) return (int)export.Error; }
}
