/*
 * Describes a date-time filter as a data contract, made of a flag for a relative period plus an
 * optional period id.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Text.Json;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class DateTimeMetadataFilterPropertiesDto
{
    [DataMember]
    public bool IsRelativePeriod { get; set; }
    /// <summary>
    /// This is nullable, and nothing in this class ties it to IsRelativePeriod.
    /// </summary>
    [DataMember]
    public RelativeDateFilterPeriodId? RelativeDateFilterPeriodId { get; set; }
}
