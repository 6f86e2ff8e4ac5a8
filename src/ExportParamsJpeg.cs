namespace TorreVio
{
    using Galrarel;
    using System;
    using System.Drawing;

    /// <summary>Export of one camera's image at a time into a JPEG file.</summary>
    public class ExportParamsJpeg : ExportParams
    {
        /// <summary>Path of the JPEG file to write.</summary>
        public string FilePath { get; set; }
        /// <summary>The recorder or file archive the camera belongs to.</summary>
        public string DataStoreUuid { get; set; }
        /// <summary>Entity id of the camera.</summary>
        public string CameraId { get; set; }
        public DateTime Timestamp { get; set; }
        /// <summary>Image size; empty for the camera's resolution.</summary>
        public Size Resolution { get; set; }

        public override ExportType Type => ExportType.Jpeg;
        public override string DefaultExtension => ".jpg";
        public override bool IsValid => !string.IsNullOrEmpty(FilePath) && !string.IsNullOrEmpty(DataStoreUuid) && !string.IsNullOrEmpty(CameraId);

        protected internal override unsafe SysExportParamsT* GetSysParams(SysExportParamsT* p0, AccT* pAcc)
        {
            NativeMethods.SetExportParams(p0, (int)Type, FilePath, DataStoreUuid, CameraId == null ? new string[0] : new[] { CameraId }, Timestamp, Timestamp, Resolution);
            return p0;
        }
    }
}
