/*
 * Only a Data dataset yields Tag; every other dataset type yields Task.
 */
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Tags;

public partial class TagConnectionInfo
{
    public ObjectType ObjectType => DatasetType == DatasetType.Data ? ObjectType.Tag : ObjectType.Task;
}
