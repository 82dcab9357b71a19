// Stand-in for the R2S backend: the records of the model area (projects and their assets, tags, datasets, annotations,
// components, point clouds and files) as the in-memory model store keeps them. Most hold the DTO the contracts carry,
// plus what the server needs beside it.
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.DataTransfer.WebApi;

namespace R2S.Server.Store;

public class ProjectRecord
{
    public ProjectEditBasicInfoDto Project { get; set; }

    public AssetId? DefaultAssetId { get; set; }

    public List<ProjectGroupId> ProjectGroupIds { get; set; } = [];

    public ProjectCoverImageDto CoverImage { get; set; }

    public DateTime ModifiedUtc { get; set; }

    public string ModifiedByUser { get; set; }

    public ProjectId ProjectId => Project.ProjectId!.Value;

    public Guid ResourceId => Project.ResourceId!.Value;
}

public class AssetRecord
{
    public AssetDto Asset { get; set; }

    public StructureFolderId? StructureFolderId { get; set; }

    public AssetPlanDetailsDto PlanDetails { get; set; }

    public AssetHotspotPlacementConfigDto HotspotPlacementConfig { get; set; }

    public AssetViewDto View { get; set; }

    /// <summary>
    /// The extent of the asset in world coordinates (a plan's area); null when it is a point.
    /// </summary>
    public BoundingBoxDto BoundingBox { get; set; }

    public List<AssetMetadataDto> Metadata { get; set; } = [];

    public ProjectId ProjectId => Asset.ProjectId!.Value;

    public AssetId AssetId => Asset.AssetId!.Value;
}

public class StructureFolderRecord
{
    public StructureFolderId StructureFolderId { get; set; }

    public ProjectId ProjectId { get; set; }

    public StructureFolderId? ParentStructureFolderId { get; set; }

    public string Name { get; set; }
}

public class TagDatasetRecord
{
    public TagDatasetDto Dataset { get; set; }

    public TagDatasetSettingsDto Settings { get; set; }

    public List<TagDatasetMetadataSchemaDto> Schemas { get; set; } = [];

    public TagDatasetId TagDatasetId => Dataset.TagDatasetId!.Value;
}

public class TagRecord
{
    public TagDto Tag { get; set; }

    public List<TagMetadataDto> Metadata { get; set; } = [];

    public TagId TagId => Tag.TagId!.Value;

    public ProjectId ProjectId => Tag.ProjectId!.Value;
}

public class TagConnectionRecord
{
    public TagConnectionId TagConnectionId { get; set; }

    public ProjectId ProjectId { get; set; }

    public TagId FromTagId { get; set; }

    public TagId ToTagId { get; set; }
}

public class FileRecord
{
    public string FileName { get; set; }

    public byte[] Data { get; set; }

    public DateTime CreatedUtc { get; set; }
}

public class TagAttachmentRecord : FileRecord
{
    public TagId TagId { get; set; }
}

public class IconRecord : FileRecord
{
    public Guid ProjectResourceId { get; set; }

    /// <summary>
    /// "tags" or "assets".
    /// </summary>
    public string Kind { get; set; }

    public string Name { get; set; }
}

public class MetadataFilterPresetRecord
{
    public MetadataFilterPresetDto Preset { get; set; }

    public string CreatedByUser { get; set; }

    public DateTime LastUpdatedUtc { get; set; }
}

public class ComponentRecord
{
    public ComponentDto Component { get; set; }

    public ProjectId ProjectId { get; set; }

    public byte[] Data { get; set; }
}

public class PointCloudRecord
{
    public PointCloudModel PointCloud { get; set; }

    /// <summary>
    /// The assets the point cloud belongs to.
    /// </summary>
    public List<AssetId> AssetIds { get; set; } = [];

    /// <summary>
    /// The assets the point cloud is aligned with.
    /// </summary>
    public List<AssetId> AlignedAssetIds { get; set; } = [];
}
