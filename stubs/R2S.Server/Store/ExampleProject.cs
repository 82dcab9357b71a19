// Stand-in for the R2S backend: an optional example project, so that the visual-model viewer has something to open.
// When ExampleProject:Enabled is true (appsettings.json or --ExampleProject:Enabled=true) the model store starts with the
// project "Example" (URL slug "example"): a 360° panorama asset and a plan asset in the folder "Site" (beside an empty "Archive"),
// and a hotspot on each leading to the other, and a point cloud of the panorama's survey around them (a record only: the loader stand-in reads no file).
// Two older dates of the plan (at its position) give the plan's archive gallery ("More drawings") images.
// Their tile images (small one-colour bitmaps, one colour per cube face) and info.json are written into the model files
// folder (ModelFiles:Folder) as the README lays it out.
using System.Text.Json;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.DataTransfer.WebApi;

namespace R2S.Server.Store;

public static class ExampleProject
{
    public static readonly Guid ProjectResourceId = new("0e8a5a52-6c1f-4d39-9f0e-7a3b1f2c4d01");
    public static readonly Guid PanoramaResourceId = new("0e8a5a52-6c1f-4d39-9f0e-7a3b1f2c4d02");
    public static readonly Guid PlanResourceId = new("0e8a5a52-6c1f-4d39-9f0e-7a3b1f2c4d03");
    public static readonly Guid PointCloudResourceId = new("0e8a5a52-6c1f-4d39-9f0e-7a3b1f2c4d04");
    public static readonly Guid[] OlderPlanResourceIds = [new("0e8a5a52-6c1f-4d39-9f0e-7a3b1f2c4d05"), new("0e8a5a52-6c1f-4d39-9f0e-7a3b1f2c4d06")];

    private const int TileSize = 64;
    private const int TileLevels = 3;

    public static void Seed(ModelStore store, IConfiguration configuration)
    {
        if (!configuration.GetValue<bool>("ExampleProject:Enabled"))
            return;

        lock (store)
        {
            var projectId = new ProjectId(store.NewId());
            var assetClass = new AssetClassDto
            {
                AssetClassId = new AssetClassId(store.NewId()), ResourceId = Guid.NewGuid(), ProjectId = projectId,
                Name = "Survey", Description = "Example asset class", RowVersion = store.NewRowVersion()
            };
            AssetDto panorama = Asset(store, projectId, assetClass, PanoramaResourceId, "Lobby 360", AssetType.Spherical, new Vector3Dto { X = 5, Y = 5, Z = 1.5 });
            panorama.Pan = 0;
            panorama.Tilt = 0;
            AssetDto plan = Asset(store, projectId, assetClass, PlanResourceId, "Ground floor plan", AssetType.Plan, new Vector3Dto { X = 5, Y = 5, Z = 0 });
            panorama.SurveyId = new SurveyId(store.NewId());

            store.Projects.Add(new ProjectRecord
            {
                Project = new ProjectEditBasicInfoDto
                {
                    ProjectId = projectId, ResourceId = ProjectResourceId, Title = "Example", Region = "Example region",
                    UrlSlug = UrlSlug.FromString("example"), DefaultHotspotRange = 20, DefaultDisplayMeasurementUnit = DisplayMeasurementUnit.Meters,
                    RowVersion = store.NewRowVersion()
                },
                DefaultAssetId = panorama.AssetId,
                ModifiedUtc = DateTime.UtcNow,
                ModifiedByUser = "example",
            });
            store.AssetClasses.Add(assetClass);
            var siteFolderId = new StructureFolderId(store.NewId());
            store.StructureFolders.Add(new StructureFolderRecord { StructureFolderId = siteFolderId, ProjectId = projectId, Name = "Site" });
            store.StructureFolders.Add(new StructureFolderRecord { StructureFolderId = new StructureFolderId(store.NewId()), ProjectId = projectId, Name = "Archive" });
            store.Assets.Add(new AssetRecord { Asset = panorama, StructureFolderId = siteFolderId });
            store.Assets.Add(new AssetRecord { Asset = Asset(store, projectId, assetClass, Guid.NewGuid(), "Pump P-101", AssetType.Equipment, new Vector3Dto { X = 9, Y = 1, Z = 0 }) });
            store.Assets.Add(new AssetRecord
            {
                Asset = plan,
                StructureFolderId = siteFolderId,
                PlanDetails = new AssetPlanDetailsDto { MeasurementScale2D = 10, PlanCenterX = 5, PlanCenterY = 5, PlanCenterZ = 0 },
                BoundingBox = new BoundingBoxDto { AssetId = plan.AssetId, MinWorldX = 0, MinWorldY = 0, MinWorldZ = -1, MaxWorldX = 10, MaxWorldY = 10, MaxWorldZ = 4 },
            });
            for (int i = 0; i < OlderPlanResourceIds.Length; i++)
            {
                AssetDto olderPlan = Asset(store, projectId, assetClass, OlderPlanResourceIds[i], "Ground floor plan", AssetType.Plan, new Vector3Dto { X = 5, Y = 5, Z = 0 });
                olderPlan.Date = DateTime.Today.AddYears(-1 - i);
                store.Assets.Add(new AssetRecord
                {
                    Asset = olderPlan,
                    StructureFolderId = siteFolderId,
                    PlanDetails = new AssetPlanDetailsDto { MeasurementScale2D = 10, PlanCenterX = 5, PlanCenterY = 5, PlanCenterZ = 0 },
                    BoundingBox = new BoundingBoxDto { AssetId = olderPlan.AssetId, MinWorldX = 0, MinWorldY = 0, MinWorldZ = -1, MaxWorldX = 10, MaxWorldY = 10, MaxWorldZ = 4 },
                });
            }
            store.Hotspots.Add(new HotspotDto
            {
                HotspotId = new HotspotId(store.NewId()), ParentAssetId = plan.AssetId, AssociatedAssetId = panorama.AssetId!.Value,
                AssociatedAssetClassId = assetClass.AssetClassId!.Value, AssociatedAssetType = AssetType.Spherical, Position = panorama.Position,
                XOrPan = 0, YOrTilt = 0,
            });
            store.Hotspots.Add(new HotspotDto
            {
                HotspotId = new HotspotId(store.NewId()), ParentAssetId = panorama.AssetId, AssociatedAssetId = plan.AssetId!.Value,
                AssociatedAssetClassId = assetClass.AssetClassId!.Value, AssociatedAssetType = AssetType.Plan, XOrPan = 0, YOrTilt = -0.5,
            });
            store.Surveys.Add(new SurveyDto { SurveyId = panorama.SurveyId, ProjectId = projectId, Name = "Lobby survey", Date = DateTime.Today });
            store.PointClouds.Add(new PointCloudRecord
            {
                PointCloud = new PointCloudModel
                {
                    PointCloudId = new PointCloudId(store.NewId()), ResourceId = PointCloudResourceId, ProjectId = projectId, Name = "Lobby scan",
                    Date = DateTime.Today, Path = "lobby-scan/metadata.json", SurveyName = "Lobby survey", RowVersion = store.NewRowVersion(),
                    BoundingBox = new BoundingBoxModel { MinWorldX = 0, MinWorldY = 0, MinWorldZ = -1, MaxWorldX = 10, MaxWorldY = 10, MaxWorldZ = 4 },
                },
                AssetIds = [panorama.AssetId!.Value],
                AlignedAssetIds = [panorama.AssetId!.Value],
            });
        }

        string folder = Path.GetFullPath(configuration["ModelFiles:Folder"] ?? "model-files");
        WriteTiles(Path.Combine(folder, "projects", ProjectResourceId.ToString(), "asset-file", PanoramaResourceId.ToString(), "tile"), 6);
        WriteTiles(Path.Combine(folder, "projects", ProjectResourceId.ToString(), "asset-file", PlanResourceId.ToString(), "tile"), 1);
        for (int i = 0; i < OlderPlanResourceIds.Length; i++)
            WriteTiles(Path.Combine(folder, "projects", ProjectResourceId.ToString(), "asset-file", OlderPlanResourceIds[i].ToString(), "tile"), 1, 120 + 60 * i);
    }

    private static AssetDto Asset(ModelStore store, ProjectId projectId, AssetClassDto assetClass, Guid resourceId, string name, AssetType type, Vector3Dto position) =>
        new()
        {
            AssetId = new AssetId(store.NewId()), ResourceId = resourceId, ProjectId = projectId, AssetClassId = assetClass.AssetClassId,
            Name = name, AssetType = type, Position = position, Date = DateTime.Today, LastUpdatedUtc = DateTime.UtcNow,
            RowVersion = store.NewRowVersion()
        };

    /// <summary>
    /// Tiles named {subAsset}_{level}_{face}_{x}_{y}.bmp (at level n a face has 2^n by 2^n tiles), listed in the asset's info.json,
    /// and the asset's thumbnail.bmp beside it.
    /// </summary>
    private static void WriteTiles(string folder, int faces, int red = 0)
    {
        Directory.CreateDirectory(folder);
        var files = new List<InternalFileInfoDto>();
        for (int level = 0; level < TileLevels; level++)
        for (int face = 0; face < faces; face++)
        for (int x = 0; x < 1 << level; x++)
        for (int y = 0; y < 1 << level; y++)
        {
            string name = $"0_{level}_{face}_{x}_{y}.bmp";
            string file = Path.Combine(folder, name);
            if (!File.Exists(file))
                File.WriteAllBytes(file, Bitmap(red + 40 * face, 255 - 40 * face, 60 + 60 * level));
            files.Add(new InternalFileInfoDto
            {
                SubAssetIndex = 0, Level = level, FaceNumber = face, XIndex = x, YIndex = y, FileName = name,
                ImageDimensions = new Dimension2D { Width = TileSize, Height = TileSize }, EntryType = AssetFileEntryType.ImageTile,
                FileSizeInBytes = new FileInfo(file).Length,
            });
        }

        int fullSize = TileSize << (TileLevels - 1);
        var info = new AssetFileInfoDto
        {
            FullSizeFormat = ImageFileFormat.Bmp, ThumbnailFormat = ImageFileFormat.Bmp, TileBaseWidth = TileSize, TileBaseHeight = TileSize,
            FullWidth = fullSize, FullHeight = fullSize, NumberOfSubAssets = 1, InternalFiles = files,
            TotalFileSizeInBytes = files.Sum(f => f.FileSizeInBytes),
        };
        File.WriteAllText(Path.Combine(Path.GetDirectoryName(folder)!, "info.json"), JsonSerializer.Serialize(info));
        File.WriteAllBytes(Path.Combine(Path.GetDirectoryName(folder)!, "thumbnail.bmp"), Bitmap(red, 255, 60));
    }

    /// <summary>
    /// A one-colour 24-bit bitmap of TileSize by TileSize pixels.
    /// </summary>
    private static byte[] Bitmap(int red, int green, int blue)
    {
        const int pixelBytes = TileSize * TileSize * 3;
        var bytes = new byte[54 + pixelBytes];
        bytes[0] = (byte)'B';
        bytes[1] = (byte)'M';
        BitConverter.TryWriteBytes(bytes.AsSpan(2), bytes.Length);
        BitConverter.TryWriteBytes(bytes.AsSpan(10), 54);
        BitConverter.TryWriteBytes(bytes.AsSpan(14), 40);
        BitConverter.TryWriteBytes(bytes.AsSpan(18), TileSize);
        BitConverter.TryWriteBytes(bytes.AsSpan(22), TileSize);
        BitConverter.TryWriteBytes(bytes.AsSpan(26), (short)1);
        BitConverter.TryWriteBytes(bytes.AsSpan(28), (short)24);
        BitConverter.TryWriteBytes(bytes.AsSpan(34), pixelBytes);
        for (int i = 54; i < bytes.Length; i += 3)
        {
            bytes[i] = (byte)blue;
            bytes[i + 1] = (byte)green;
            bytes[i + 2] = (byte)red;
        }

        return bytes;
    }
}
