/*
 * Describes a survey by name with an optional survey id, project id and date; members left null
 * are omitted when serialized.
 */
using System;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class SurveyDto
{
    [DataMember(EmitDefaultValue = false)]
    public string Name { get; set; }
    
    [DataMember(EmitDefaultValue = false)]
    public SurveyId? SurveyId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public ProjectId? ProjectId { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public DateTime? Date { get; set; }
}
