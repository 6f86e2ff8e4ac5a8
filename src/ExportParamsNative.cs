namespace TorreVio
{
    using Galrarel;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>Export of cameras of one data store over a time range into an archive file, which OpenFileArchive opens.</summary>
    public class ExportParamsNative : ExportParams
    {
        /// <summary>Path of the archive file to write.</summary>
        public string FilePath { get; set; }
        /// <summary>The recorder or file archive the cameras belong to.</summary>
        public string DataStoreUuid { get; set; }
        /// <summary>Entity ids of the cameras to export.</summary>
        public List<string> CameraIds { get; } = new List<string>();
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        public override ExportType Type => ExportType.Native;
        public override string DefaultExtension => ".tva";
        public override bool IsValid => !string.IsNullOrEmpty(FilePath) && !string.IsNullOrEmpty(DataStoreUuid) && CameraIds.Count > 0 && StartTime < EndTime;

        protected internal override unsafe SysExportParamsT* GetSysParams(SysExportParamsT* p0, AccT* pAcc)
        {
            NativeMethods.SetExportParams(p0, (int)Type, FilePath, DataStoreUuid, CameraIds.ToArray(), StartTime, EndTime, Size.Empty);
            return p0;
        }
    }
}
