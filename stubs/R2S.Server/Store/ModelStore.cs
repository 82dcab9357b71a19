// Stand-in for the R2S backend: the data of the model area, in memory. It starts empty. Services lock the store while
// they read or change it, and hand out copies, so that what they return does not change under the serializer.
using System.Runtime.Serialization;
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace R2S.Server.Store;

public class ModelStore
{
    private int lastId;
    private long lastRowVersion;

    public List<ProjectRecord> Projects { get; } = [];

    /// <summary>
    /// The project groups that projects can be put in (kept by the project group administration).
    /// </summary>
    public List<ProjectGroupLookupDto> ProjectGroups { get; } = [];

    public List<AssetRecord> Assets { get; } = [];

    public List<AssetClassDto> AssetClasses { get; } = [];

    public List<StructureFolderRecord> StructureFolders { get; } = [];

    public List<SurveyDto> Surveys { get; } = [];

    /// <summary>
    /// Hotspots placed on an asset (by pan and tilt, or x and y on a plan) that lead to another asset.
    /// </summary>
    public List<HotspotDto> Hotspots { get; } = [];

    public List<TagDatasetRecord> TagDatasets { get; } = [];

    public List<TagRecord> Tags { get; } = [];

    /// <summary>
    /// Tags placed on assets; each holds its tag as a TagDto with only the TagId.
    /// </summary>
    public List<TagHotspotDto> TagHotspots { get; } = [];

    public List<TagConnectionRecord> TagConnections { get; } = [];

    public List<TagAttachmentRecord> TagAttachments { get; } = [];

    public List<MarkupPolygonDto> MarkupPolygons { get; } = [];

    public List<MarkupLineDto> MarkupLines { get; } = [];

    public List<MeasurementDto> Measurements { get; } = [];

    public List<MetadataFilterPresetRecord> MetadataFilterPresets { get; } = [];

    public List<ComponentRecord> Components { get; } = [];

    public List<PointCloudRecord> PointClouds { get; } = [];

    public List<IconRecord> Icons { get; } = [];

    public int NewId()
    {
        return Interlocked.Increment(ref lastId);
    }

    public byte[] NewRowVersion()
    {
        return BitConverter.GetBytes(Interlocked.Increment(ref lastRowVersion));
    }

    /// <summary>
    /// Faults when the row version the caller read is not the one stored: someone else changed the item since.
    /// </summary>
    public static void CheckRowVersion(byte[] stored, byte[] given, string itemName)
    {
        if (given != null && stored != null && !stored.AsSpan().SequenceEqual(given))
            throw new FaultException($"The {itemName} was changed by someone else. Reload it and try again.");
    }

    public static T NotFound<T>(string itemName)
    {
        throw new FaultException($"The {itemName} does not exist.");
    }

    public ProjectRecord FindProject(ProjectId projectId)
    {
        return Projects.SingleOrDefault(project => project.ProjectId == projectId);
    }

    public ProjectRecord GetProject(ProjectId projectId)
    {
        return FindProject(projectId) ?? NotFound<ProjectRecord>("project");
    }

    public ProjectRecord GetProject(Guid projectResourceId)
    {
        return Projects.SingleOrDefault(project => project.ResourceId == projectResourceId) ?? NotFound<ProjectRecord>("project");
    }

    public ProjectRecord GetProject(UrlSlug urlSlug)
    {
        return Projects.SingleOrDefault(project => string.Equals(project.Project.UrlSlug?.Value, urlSlug?.Value, StringComparison.OrdinalIgnoreCase))
            ?? NotFound<ProjectRecord>("project");
    }

    public AssetRecord GetAsset(ProjectId projectId, AssetId assetId)
    {
        return Assets.SingleOrDefault(asset => asset.AssetId == assetId && asset.ProjectId == projectId) ?? NotFound<AssetRecord>("asset");
    }

    public TagRecord FindTag(TagId tagId)
    {
        return Tags.SingleOrDefault(tag => tag.TagId == tagId);
    }

    public TagRecord GetTag(ProjectId projectId, TagId tagId)
    {
        TagRecord tag = FindTag(tagId);
        return tag != null && tag.ProjectId == projectId ? tag : NotFound<TagRecord>("tag");
    }

    public TagDatasetRecord GetTagDataset(ProjectId projectId, TagDatasetId tagDatasetId)
    {
        return TagDatasets.SingleOrDefault(dataset => dataset.TagDatasetId == tagDatasetId && dataset.Dataset.ProjectId == projectId)
            ?? NotFound<TagDatasetRecord>("tag dataset");
    }

    public TagDatasetMetadataSchemaDto FindSchema(TagDatasetMetadataSchemaId schemaId)
    {
        return TagDatasets.SelectMany(dataset => dataset.Schemas).SingleOrDefault(schema => schema.TagDatasetMetadataSchemaId == schemaId);
    }

    /// <summary>
    /// A copy of a stored object, made by the serializer the contracts use.
    /// </summary>
    public static T Copy<T>(T item)
    {
        if (item == null)
            return default;
        var serializer = new DataContractSerializer(typeof(T));
        using var stream = new MemoryStream();
        serializer.WriteObject(stream, item);
        stream.Position = 0;
        return (T)serializer.ReadObject(stream);
    }

    public static double Distance(Vector3Dto a, Vector3D b)
    {
        double x = a.X - b.X, y = a.Y - b.Y, z = a.Z - b.Z;
        return Math.Sqrt(x * x + y * y + z * z);
    }

    public static Vector3D ToVector3D(Vector3Dto vector)
    {
        return new Vector3D(vector.X, vector.Y, vector.Z);
    }
}
