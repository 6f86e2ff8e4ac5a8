using System;
using System.Drawing;
namespace TorreVio
{
    internal struct StreamNativeImpl { public int m_conn; }
    internal struct StreamGroupNativeImpl { public Galrarel.StreamGroupRef m_streamGroup; }
    internal struct RequestorNativeImpl { public int m_conn; }
    internal class AsynchFrameResult : IAsyncResult
    {
        public object AsyncState => null; public System.Threading.WaitHandle AsyncWaitHandle => null; public bool CompletedSynchronously => false; public bool IsCompleted => false;
        public IFrame EndInvoke() { throw new NotImplementedException(); }
        public bool SetCancelled() { throw new NotImplementedException(); }
    }
    internal abstract partial class Stream
    {
        private void end_() { }
        public virtual bool Enable { get; set; }
        public virtual Rectangle SourceImageDimensions { get { throw new NotImplementedException(); } }
        public virtual Rectangle DisplayedSourceRect { get; set; }
        public virtual RectangleF DisplayedSourceRectF { get; set; }
        public virtual Overlay Overlays { get; set; }
        public virtual bool AudioPresent { get { throw new NotImplementedException(); } }
        public virtual bool EnableAudio { get; set; }
        public virtual bool AudioOutPresent { get { throw new NotImplementedException(); } }
        public virtual bool EnableAudioOut { get; set; }
        public virtual bool AdjustPlaybackStartTime(DateTime startTime, out DateTime adjustedStartTime) { throw new NotImplementedException(); }
        public virtual bool AdjustPlaybackEndTime(DateTime endTime, out DateTime adjustedEndTime) { throw new NotImplementedException(); }
    }
    internal partial class StreamCallback
    {
        protected override unsafe void SetupPrivateImpl_(Galrarel.ft* pStream) { throw new NotImplementedException(); }
        public virtual bool QueueingEnabled { get; set; }
        public virtual MediaCoding StreamFrameType { get; set; }
        public virtual Size OutputSize { get; set; }
        public virtual float EncodeQuality { get; set; }
        public virtual IFrame GetFrame(TimeSpan timeout) { throw new NotImplementedException(); }
        public virtual IAsyncResult BeginGetFrame(TimeSpan timeout, AsyncCallback asyncCallback, object asyncState) { throw new NotImplementedException(); }
    }
    internal partial class StreamWindow
    {
        protected override unsafe void SetupPrivateImpl_(Galrarel.ft* pStream) { throw new NotImplementedException(); }
        public virtual System.Windows.Forms.Control StreamControl { set { throw new NotImplementedException(); } }
    }
    internal partial class StreamGroup
    {
        private void end_() { }
        public virtual IStream FocusedStream { set { throw new NotImplementedException(); } }
        public virtual bool Repeat { get; set; }
        public virtual void Play() { throw new NotImplementedException(); }
        public virtual void Pause() { throw new NotImplementedException(); }
        public virtual bool IsPaused { get { throw new NotImplementedException(); } }
        public virtual void Step(bool bFwd) { throw new NotImplementedException(); }
        public virtual double Speed { get; set; }
        public virtual AvgError SetCurrentPosition(DateTime dateTime) { throw new NotImplementedException(); }
        public virtual AvgError SetCurrentPositionWithBounds(DateTime minTime, DateTime maxTime, DateTime currentTime) { throw new NotImplementedException(); }
        public virtual void GetCurrentTimeBounds(out DateTime minTime, out DateTime maxTime) { throw new NotImplementedException(); }
        public virtual DateTime CurrentPosition { get { throw new NotImplementedException(); } }
    }
    internal abstract partial class Frame
    {
        public virtual DateTime Timestamp { get { throw new NotImplementedException(); } }
        public virtual byte[] GetAsArray() { throw new NotImplementedException(); }
        public virtual System.IO.Stream GetAsStream() { throw new NotImplementedException(); }
    }
    internal partial class Requestor
    {
        private void end_() { }
        public virtual bool IsBusy { get { throw new NotImplementedException(); } }
        public virtual uint OutstandingImageCount { get { throw new NotImplementedException(); } }
        public virtual void Query(uint requestId, RequestParams @params) { throw new NotImplementedException(); }
    }
}
