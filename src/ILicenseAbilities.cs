/*
 * Read-only license details with a change event; the boolean flags are marshalled as single bytes
 * for unmanaged interop.
 */
using System.Runtime.InteropServices;

namespace TorreVio
{
	public interface ILicenseAbilities
	{
		event VoidHandler InfoChanged;

		bool Valid { [return: MarshalAs(UnmanagedType.U1)] get; }
		uint Class { get; }
		string VendorId { get; }
		bool Gateway { [return: MarshalAs(UnmanagedType.U1)] get; }
	}
}
