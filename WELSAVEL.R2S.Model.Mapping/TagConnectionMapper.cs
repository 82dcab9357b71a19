/*
 * Copies all twelve fields of a tag connection DTO one to one onto an existing connection,
 * overwriting what it held; there are no conversions, defaults or null checks, so neither argument
 * may be null.
 */
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Mapping;

public class TagConnectionMapper
{
    public void CopyToModelItem(TagConnectionInfoDto dto, TagConnectionInfo connection)
    {
        connection.TagConnectionId = dto.TagConnectionId;
        connection.TagDatasetId = dto.TagDatasetId;
        connection.DatasetType = dto.DatasetType;
        connection.TagDatasetName = dto.TagDatasetName;
        connection.Name = dto.Name;
        connection.Description = dto.Description;
        connection.Direction = dto.Direction;
        connection.TagId = dto.TagId;
        connection.BadgeText = dto.BadgeText;
        connection.BadgeColour = dto.BadgeColour;
        connection.ChildCount = dto.ChildCount;
        connection.TaskCount = dto.TaskCount;
    }
}
