/*
 * Summarizes an import session: the project id and name, the session name, and who started it and
 * when in UTC, with the start time optional.
 */
using System;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    public class ImportSessionDto
    {
        public Guid ProjectId { get; set; }
        public string SessionName { get; set; }
        public string ProjectName { get; set; }
        public DateTime? SessionStartedDateTimeUtc { get; set; }
        public string SessionStartedByUser { get; set; }
    }
}
