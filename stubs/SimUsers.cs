/*
 * STAND-IN for the recorders' users, sign-in and license (see SimulatedSite.cs).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using TorreVio;

namespace Galrarel
{
	internal class SimUser { public string Name, Password; public bool Disabled; }

	internal class SimLicense { public bool Valid; public uint Class; public string VendorId = ""; public bool Gateway; }

	internal class SimLoginEx { public SimRecorder Recorder; public string User, Nonce; public LoginResult Result; }

	internal partial class SimRecorder
	{
		public readonly Dictionary<string, SimUser> Users = new Dictionary<string, SimUser>();
		public SimLicense License = new SimLicense();
	}

	public static partial class SimulatedSite
	{
		/// <summary>Adds a user of a recorder with its password.</summary>
		public static void AddUser(string nvrUuid, string userName, string password, bool disabled = false)
		{
			var r = Recorder(nvrUuid);
			lock (r.Users) r.Users[userName] = new SimUser { Name = userName, Password = password, Disabled = disabled };
		}

		/// <summary>Sets a recorder's license; raises its license info change.</summary>
		public static void SetLicense(string nvrUuid, bool valid, uint licenseClass, string vendorId, bool gateway)
		{
			var r = Recorder(nvrUuid);
			r.License = new SimLicense { Valid = valid, Class = licenseClass, VendorId = vendorId, Gateway = gateway };
			Core.Raise<LicenseAbilitiesInfoChangeDelegate>(r, cb => cb());
		}
	}

	internal static unsafe partial class NativeMethods
	{
		/// <summary>Checks a user against the recorder for the caller's core instance.</summary>
		static LoginResult Check(int conn, string userName, out SimRecorder r, out SimUser user)
		{
			r = Rec(conn);
			user = null;
			if (!r.Online) return LoginResult.ErrFailure;
			lock (r.Sessions) if (r.Sessions.ContainsKey(Core.AccOf(conn))) return LoginResult.ErrAlreadyLoggedIn;
			lock (r.Users) if (userName == null || !r.Users.TryGetValue(userName, out user)) return LoginResult.ErrNoUser;
			return user.Disabled ? LoginResult.ErrUserDisabled : LoginResult.Successful;
		}

		static LoginResult Open(int conn, SimRecorder r, string userName)
		{
			lock (r.Sessions) r.Sessions[Core.AccOf(conn)] = userName;
			return LoginResult.Successful;
		}

		public static int Login(int conn, string userName, string password)
		{
			LoginResult result = Check(conn, userName, out var r, out var user);
			if (result == LoginResult.Successful) result = user.Password == password ? Open(conn, r, userName) : LoginResult.ErrBadPassword;
			return (int)result;
		}

		public static LoginExRef LoginExStart(int conn, string userName)
		{
			var ex = new SimLoginEx { User = userName, Result = Check(conn, userName, out var r, out _), Recorder = r };
			if (ex.Result == LoginResult.Successful) ex.Nonce = Guid.NewGuid().ToString("N");
			return new LoginExRef { h = Core.Add(ex) };
		}

		public static int GetLoginExResult(LoginExRef* ex) => (int)Core.Get<SimLoginEx>(ex->h).Result;
		public static string GetLoginExNonce(LoginExRef* ex) => Core.Get<SimLoginEx>(ex->h).Nonce;

		/// <summary>Logs in when hash is the hex SHA-256 of the nonce followed by the user's password.</summary>
		public static int LoginExEnd(int conn, LoginExRef* pEx, string hash)
		{
			var ex = Core.Get<SimLoginEx>(pEx->h);
			LoginResult result = Check(conn, ex.User, out var r, out var user);
			if (result != LoginResult.Successful) return (int)result;
			if (ex.Nonce == null || ex.Recorder != r) return (int)LoginResult.ErrFailure;
			string expected;
			using (var sha = SHA256.Create()) expected = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(ex.Nonce + user.Password)).Select(b => b.ToString("x2")));
			ex.Nonce = null;
			return (int)(string.Equals(hash, expected, StringComparison.OrdinalIgnoreCase) ? Open(conn, r, ex.User) : LoginResult.ErrBadPassword);
		}

		public static bool GetAuthenticated(int conn) { var r = Rec(conn); lock (r.Sessions) return r.Sessions.ContainsKey(Core.AccOf(conn)); }

		public static int Logout(int conn)
		{
			var r = Rec(conn);
			lock (r.Sessions) return r.Sessions.Remove(Core.AccOf(conn)) ? 0 : (int)AvgError.NotAuthenticated;
		}

		/// <summary>Connects the license callbacks of a recorder connection; returns the new connection.</summary>
		public static int ConnectLicense(int conn, LicenseAbilitiesInfoChangeDelegate infoChange) => Core.Connect(Core.AccOf(conn), Rec(conn), infoChange);
		static SimLicense Lic(int conn) => ((SimRecorder)Core.Target(conn)).License;
		public static bool GetLicenseValid(int conn) => Lic(conn).Valid;
		public static uint GetLicenseClass(int conn) => Lic(conn).Class;
		public static string GetLicenseVendorId(int conn) => Lic(conn).VendorId;
		public static bool GetLicenseGateway(int conn) => Lic(conn).Gateway;
	}
}
