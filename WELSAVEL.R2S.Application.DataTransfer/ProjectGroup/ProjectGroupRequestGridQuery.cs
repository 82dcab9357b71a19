using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;

namespace WELSAVEL.R2S.Application.DataTransfer.ProjectGroup;

/// <summary>
/// One page of the project group requests grid, sorted and filtered by its columns.
/// </summary>
[DataContract]
public class ProjectGroupRequestGridQuery
{
    [DataMember]
    public int Page { get; set; }

    [DataMember]
    public int PageSize { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public List<DataSortDescriptor> OrderClauses { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public DataFilterDescriptorBase Filter { get; set; }
}
