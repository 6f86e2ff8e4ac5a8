using System.Windows.Forms;
using Galrarel;

namespace TorreVio
{
    internal partial class StreamWindow
    {
        public StreamWindow(GalrarelControlCenter acc, StreamGroup group, EntityCamera camera) : base(acc, group, camera) { }

        protected override unsafe void SetupPrivateImpl_(ft* pStream) { ConnectCallbacks_(pStream); }

        /// <summary>The control the core draws the camera's video into while the stream is enabled.</summary>
        public virtual Control StreamControl { set => NativeMethods.SetStreamWindow(Conn, value); }
    }
}
