/*
 * Tests recorder login against a simulated site with one enabled user and one disabled user, both
 * added before each test. The tests cover one-step login and logout, the refusal codes, and a
 * two-step login in which the client answers a nonce with a SHA-256 hex of the nonce plus the
 * password. They also check that the license object reads the site and raises InfoChanged when the
 * site's license changes.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Galrarel;
using Xunit;

namespace TorreVio.Tests
{
	public class LoginTests : SiteTest
	{
		public LoginTests()
		{
			SimulatedSite.AddUser(NvrUuid, "guard", "s3cret");
			SimulatedSite.AddUser(NvrUuid, "former", "pw", disabled: true);
		}

		/// <summary>
		/// Returns the lowercase hex of SHA-256 over the UTF-8 bytes of the nonce followed by the
		/// password: 64 characters.
		/// </summary>
		static string Hash(string nonce, string password)
		{
			using (var sha = SHA256.Create()) return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(nonce + password)).Select(b => b.ToString("x2")));
		}

		[Fact]
		public void LoginAndLogout()
		{
			Assert.Equal(LoginResult.Successful, Nvr.Login("guard", "s3cret"));
			Assert.True(Nvr.Authenticated);
			Assert.Equal(LoginResult.ErrAlreadyLoggedIn, Nvr.Login("guard", "s3cret"));
			Assert.Equal(AvgError.Success, Nvr.Logout());
			Assert.False(Nvr.Authenticated);
			// Logging out again with no session returns a negative error code.
			Assert.True(Nvr.Logout() < 0);
#pragma warning disable 618
			Assert.Equal(LoginResult.Successful, Nvr.Login("guard", "s3cret", 0));
#pragma warning restore 618
		}

		[Fact]
		public void LoginRefusals()
		{
			Assert.Equal(LoginResult.ErrBadPassword, Nvr.Login("guard", "wrong"));
			Assert.Equal(LoginResult.ErrNoUser, Nvr.Login("nobody", "s3cret"));
			Assert.Equal(LoginResult.ErrUserDisabled, Nvr.Login("former", "pw"));
			SimulatedSite.SetOnline(NvrUuid, false);
			// Once the site is offline, even correct credentials give ErrFailure rather than a
			// credential error.
			Assert.Equal(LoginResult.ErrFailure, Nvr.Login("guard", "s3cret"));
			Assert.False(Nvr.Authenticated);
		}

		[Fact]
		public void TwoStepLoginChecksTheHashOfTheNonce()
		{
			Assert.Equal(LoginResult.ErrNoUser, Nvr.LoginExStart("nobody").Result);
			ILoginExInfo info = Nvr.LoginExStart("guard");
			Assert.Equal(LoginResult.Successful, info.Result);
			// A hash of the wrong password is refused and leaves the recorder unauthenticated. The
			// second attempt starts over with a new LoginExStart.
			Assert.Equal(LoginResult.ErrBadPassword, Nvr.LoginExEnd(info, Hash(info.Nonce, "wrong")));
			Assert.False(Nvr.Authenticated);
#pragma warning disable 618
			info = Nvr.LoginExStart("guard", 0);
#pragma warning restore 618
			Assert.Equal(LoginResult.Successful, Nvr.LoginExEnd(info, Hash(info.Nonce, "s3cret")));
			Assert.True(Nvr.Authenticated);
		}

		[Fact]
		public void LicenseReadsTheSiteAndFollowsItsChanges()
		{
			ILicenseAbilities license = Nvr.License;
			Assert.False(license.Valid);
			int changes = 0;
			license.InfoChanged += () => changes++;
			SimulatedSite.SetLicense(NvrUuid, true, 3, "ACME", true);
			// For a bool, WaitFor polls until the value is true, because false is the default.
			Assert.True(WaitFor(() => changes == 1));
			Assert.True(license.Valid);
			Assert.Equal(3u, license.Class);
			Assert.Equal("ACME", license.VendorId);
			Assert.True(license.Gateway);
		}
	}
}
