#nullable enable
using System;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Tags
{
    public partial class TagAttachment
    {
        private readonly IProjectContext context;

        /// <summary>
        /// Starts null despite the non-nullable type; FontAwesomeIconName reads it, so set it
        /// first.
        /// </summary>
        public string FileName { get; set; } = default!;

        public long SizeInBytes { get; set; }

        public DateTime? CreatedDateUtc { get; set; }

        /// <summary>
        /// Empty when no creation date is known; otherwise shown in local time.
        /// </summary>
        public string CreatedDateLocalString => CreatedDateUtc is null ? string.Empty : FormatHelper.GetLocalTimeString(CreatedDateUtc.Value);

        /// <summary>
        /// Read only string specifying the size in KB/MB/GB of the underlying file.
        /// </summary>
        public string SizeDisplayString => SizeInBytes <= IntegerConstants.ONE_MB ? $@"{SizeInBytes / Math.Pow(1024.0, 1):N0}KB" : SizeInBytes <= Math.Pow(1024.0, 3) ? $@"{SizeInBytes / Math.Pow(1024.0, 2):F1}MB" : $@"{SizeInBytes / Math.Pow(1024.0, 3):F2}GB";

        /// <summary>
        /// Read only property for the name of the FontAwesome icon to be sized on the UI.
        /// </summary>
        public string FontAwesomeIconName => this.FileName.GetFileAttachmentIconName();       
    }
}
