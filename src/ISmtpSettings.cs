/*
 * Read-only mail server connection and sender settings; the authentication and SSL flags are
 * marshalled as one-byte booleans.
 */
using System.Runtime.InteropServices;

namespace TorreVio
{
	public interface ISmtpSettings 
	{
		string ServerAddress { get; }
		string Username { get; }
		string Password { get; }
		string SenderAddress { get; }
		string SenderName { get; }
		uint TimeoutPeriod { get; }
		uint ServerPort { get; }
		bool NeedsAuthentication { [return: MarshalAs(UnmanagedType.U1)] get; }
		bool UsesSSL { [return: MarshalAs(UnmanagedType.U1)] get; }
	}
}
