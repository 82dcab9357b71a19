/*
 * Describes a relative date filter period by an integer offset and a period type, with id,
 * resource id, description and row version; all members are serialized even at their default.
 */
using System;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class RelativeDateFilterPeriodDto
{
    [DataMember]
    public RelativeDateFilterPeriodId RelativeDateFilterPeriodId { get; set; }

    [DataMember]
    public Guid ResourceId { get; set; }

    [DataMember]
    public string Description { get; set; }

    [DataMember]
    public int Offset { get; set; }

    [DataMember]
    public DateFilterPeriodType PeriodType { get; set; }

    [DataMember]
    public byte[] RowVersion { get; set; }
}
