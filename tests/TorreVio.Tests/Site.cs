using System;
using System.Threading;
using Galrarel;
using TorreVio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorreVio.Tests
{
	/// <summary>Test helpers: a fresh simulated site and an SDK instance in service mode.</summary>
	public abstract class SiteTest : IDisposable
	{
		protected readonly IGalrarelControlCenter Acc;
		protected readonly string NvrUuid;

		protected SiteTest()
		{
			SimulatedSite.Reset();
			NvrUuid = SimulatedSite.AddRecorder("Lobby", "localhost", 38880, "7.2.1");
			Acc = new GalrarelSdk().CreateInstance(new SdkInitParams { ServiceMode = true });
			Nvr = WaitFor(() => Acc.GetNvr(NvrUuid));
		}

		protected INvr Nvr { get; }

		public virtual void Dispose() { Acc.Dispose(); }

		/// <summary>Waits, bounded, until get returns a non-default value.</summary>
		public static T WaitFor<T>(Func<T> get, int ms = 5000)
		{
			var end = DateTime.UtcNow.AddMilliseconds(ms);
			T v;
			while (Equals(v = get(), default(T)) && DateTime.UtcNow < end) Thread.Sleep(10);
			return v;
		}
	}
}
