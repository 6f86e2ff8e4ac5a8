// The SDK's example: the host's part builds a simulated site, then the SDK is used as a caller would.
using System;
using System.Threading;
using Galrarel;
using TorreVio;

class Program
{
	static int Main()
	{
		// The host's part: one recorder on this machine, with a user.
		string nvrUuid = SimulatedSite.AddRecorder("Lobby", "localhost", 38880, "7.2.1");
		SimulatedSite.AddUser(nvrUuid, "guard", "s3cret");

		var sdk = new GalrarelSdk();
		using (IGalrarelControlCenter acc = sdk.CreateInstance(new SdkInitParams { ServiceMode = true }))
		{
			var found = new ManualResetEventSlim();
			acc.NvrListAdd += uuid => { if (uuid == nvrUuid) found.Set(); };
			if (!found.Wait(5000) && acc.GetNvr(nvrUuid) == null) { Console.WriteLine("no recorder found"); return 1; }
			INvr nvr = acc.GetNvr(nvrUuid);
			Console.WriteLine($"Recorder {nvr.Name} at {nvr.Hostname} ({nvr.Address}:{nvr.Port}), version {nvr.NvrSoftwareVersion}, online {nvr.Online}");
			LoginResult login = nvr.Login("guard", "s3cret");
			Console.WriteLine($"Login: {login}");
			if (login != LoginResult.Successful) return 1;
		}
		AvgError result = sdk.Shutdown();
		Console.WriteLine("Shutdown: " + result);
		return result == AvgError.Success ? 0 : 1;
	}
}
