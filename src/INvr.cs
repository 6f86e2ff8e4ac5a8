/*
 * Describes a recorder connection: its online and ready state, sign-in and sign-out, alarm lookup
 * and identity details, with events raised when these change. Sign-in is either a single call with
 * user name and password, or a two-step exchange where LoginExStart returns an info object that is
 * later passed to LoginExEnd with a hash. Obsolete overloads that take a reserved value remain
 * beside the current ones. Booleans are marshalled as one-byte values.
 */
using System.Net;
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;

namespace TorreVio
{
	public interface INvr	:	IDataStore
	{
		#region --- Fields Event -----------------
		event VoidHandler InfoChanged;
		event BoolHandler NvrReady;
		event UuidHandler AlarmAdd;
		event UuidHandler AlarmRemove;
		#endregion
		
		#region --- Properties -----
		bool Online { [return: MarshalAs(UnmanagedType.U1)] get; }
		
		[Obsolete("This method no longer indicates if a site is actually shutting down")]
		bool IsShuttingDown { [return: MarshalAs(UnmanagedType.U1)] get; }
		
		bool Ready { [return: MarshalAs(UnmanagedType.U1)] get; }
		#endregion
		
		#region ---------- Login ----------
		LoginResult Login(string userName, string passWord);
		[Obsolete("This method is deprecated. Please Use the Login method that does not require the reserved parameter.")]
		LoginResult Login(string userName, string passWord, uint reserved);
		
		ILoginExInfo LoginExStart(string userName);
		[Obsolete("This method is deprecated. Please Use the LoginExStart method that does not require the reserved parameter.")]
		ILoginExInfo LoginExStart(string userName, uint reserved);
		
		/// <summary>
		/// Expects the info object returned by an earlier LoginExStart call, so the two calls must
		/// run in that order.
		/// </summary>
		LoginResult LoginExEnd(ILoginExInfo loginExInfo, string hash);
		#endregion
		
		#region ------- Authenticated -------
		bool Authenticated { [return: MarshalAs(UnmanagedType.U1)] get; }
		AvgError Logout();
		#endregion
		
		#region -------- Alarms ---------
		bool HasAlarms {[return: MarshalAs(UnmanagedType.U1)] get;}
		IAlarm GetAlarmById(string alarmId);
		IAlarm GetAlarmByName(string alarmName);
		List<IAlarm>	Alarms {get;}
		#endregion
		
		#region --- Data Access Interface ------
		string Name {get;}
		string Hostname{get;}
		IPAddress Address{get;}
		ushort Port{get;}
		Version NvrSoftwareVersion { get; }
		ILicenseAbilities License{ get;}
		#endregion
	}
}
