/*
 * STAND-IN for the native Galrarel core, which is not available here. These are the native
 * references the managed wrapper holds: each is a small blittable struct with an int handle into
 * the stand-in's table of simulated objects (see Core.cs).
 */
using System;
using System.Runtime.InteropServices;

namespace std
{
	/// <summary>std::string as the callbacks carry it: UTF-16 characters and their count.</summary>
	public unsafe struct bc
	{
		public char* m_data;
		public int m_size;
	}
}

namespace boost
{
	public struct recursive_mutex { public int h; }
}

namespace Galrarel
{
	public struct ao { public int h; }        // alarm
	public struct gm { public int h; }        // export
	public struct eo { public int h; }        // entity
	public struct ft { public int h; }        // stream
	public struct az { public int h; }        // stream factory
	public struct aw { public int h; }        // event
	public struct ar { public int h; }        // query result
	public struct cn { public int h; }        // frame
	public struct AccT { public int h; }      // core instance behind a control center
	public struct BackupRef { public int h; }
	public struct StreamGroupRef { public int h; }
	public struct LoginExRef { public int h; }

	public enum AvgError_t { }
	public enum ImageQuality_t { }

	public struct SysExportParamsT { public int h; }

	public static class IExport
	{
		public enum ExportState_t { }

		[StructLayout(LayoutKind.Explicit)]
		public struct ExportProgress_t
		{
			[FieldOffset(0)] public double percent;
			[FieldOffset(8)] public int count;
			[FieldOffset(16)] public long written;
		}
	}

	public static class IQuery
	{
		public enum QueryState_t { }
	}
}
