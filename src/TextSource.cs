using System;
namespace TorreVio
{
    internal class TextSource : ITextSource
    {
        public event VoidHandler InfoChanged;
        public bool Valid => throw new NotImplementedException();
        public string ReportingNvrUuid => throw new NotImplementedException();
        public string ReportingDataStoreUuid => throw new NotImplementedException();
        public string TextSourceId => throw new NotImplementedException();
        public string Name => throw new NotImplementedException();
        public TextSourceState State => throw new NotImplementedException();
    }
}
