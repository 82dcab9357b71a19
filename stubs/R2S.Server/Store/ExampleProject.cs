// Stand-in for the R2S backend: an optional example project, so that the visual-model viewer has something to open.
// When ExampleProject:Enabled is true (appsettings.json or --ExampleProject:Enabled=true) the model store starts with the
// project "Example" (URL slug "example"): a 360° panorama asset and a plan asset in the folder "Site" (beside an empty "Archive"),
// and a hotspot on each leading to the other, and a point cloud of the panorama's survey around them (its files, in the Potree 2.0 layout, are written into the model files folder; the loader stand-in draws none of it).
// A photo of the lobby ("Lobby photo", an image asset) is where the point cloud can be cropped and exported.
// Two older dates of the plan (at its position) give the plan's archive gallery ("More drawings") images.
// A 3D model (component "Pump room", a small glTF document of named nodes, no geometry) is placed over the plan, and a video
// asset "Pump start-up" in "Site" has a tiny WebM file (16x16 pixels, four frames, recorded once with Chromium's MediaRecorder).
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
    public static readonly Guid VideoResourceId = new("0e8a5a52-6c1f-4d39-9f0e-7a3b1f2c4d07");
    public static readonly Guid PhotoResourceId = new("0e8a5a52-6c1f-4d39-9f0e-7a3b1f2c4d08");
    public static readonly Guid[] OlderPlanResourceIds = [new("0e8a5a52-6c1f-4d39-9f0e-7a3b1f2c4d05"), new("0e8a5a52-6c1f-4d39-9f0e-7a3b1f2c4d06")];

    private const string ModelGltf = """
        {"asset":{"version":"2.0"},"scene":0,"scenes":[{"name":"Pump room","nodes":[0]}],
         "nodes":[{"name":"Pump room","children":[1,2]},{"name":"Walls"},{"name":"Pump P-101","translation":[4,-4,0]}]}
        """;

    private const string VideoWebm =
        "GkXfo59ChoEBQveBAULygQRC84EIQoKEd2VibUKHgQRChYECGFOAZwEAAAAAAAJIEU2bdLlNu4tTq4QVSalmU6yBbk27i1OrhBZUrmtTrIGTTbuLU6uEH0O2dVOsgdRNu4xTq4QcU7trU6yCAjbsrgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAVSalmoCrXsYMPQkBEiYREO5wITYCGQ2hyb21lV0GGQ2hyb21lFlSua7yuuteBAXPFhx3qfZyIih+DgQFV7oEBhoVWX1ZQOOCdsIEQuoEQU8CBAVWwkFWxgQFVuYECVbqBDVW7gQEfQ7Z1AQAAAAAAAVbngQCg5aG6gQAAALACAJ0BKhAAEAAABwiFhYiZhIgBJBATrVAfwBBn7iD+Ux/+fmd24v6rf/4Tr/hOv+E6//hGAHWhpqak7oEBpZ8QAgCdASoQABAAAYcIhYWImYSICAIADA1gAP7+TeAAoM2hrYEA+QDxAQAAEBQAGAc4CDU/8s1A3AD++/8p/8s/YO9u/5aF/+o1fqgN//UHgHWhmKaW7oEBpZGxAQAGEFwAGAAYWC/0AAgAAPuBAKDMoayBAfQAsQEAABAJIADAAYH/oGAGEP7zpP//mBm3Yo7/+YG//rzAQu4d/660AHWhmKaW7oEBpZGxAQAGEFQAGAAYWC/0AAgAAPuB+aDNoayBAu4AsQEAABAJIADAAYH/oGAHeP7/Ocb/8mvDXa9/5Nl//fkh+V8JP/vtgHWhmKaW7oEBpZGxAQAGEEwAGAAYWC/0AAgAAPuCAfQcU7trjbuLs4EAt4b3gQHxgdQ=";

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
            store.Assets.Add(new AssetRecord { Asset = Asset(store, projectId, assetClass, VideoResourceId, "Pump start-up", AssetType.Video, null), StructureFolderId = siteFolderId });
            int componentId = store.NewId();
            store.Components.Add(new ComponentRecord
            {
                ProjectId = projectId,
                Data = System.Text.Encoding.UTF8.GetBytes(ModelGltf),
                Component = new ComponentDto
                {
                    ComponentId = componentId, ResourceId = Guid.NewGuid(), Name = "Pump room", FileName = $"{componentId}.gltf", Format = ComponentFormat.Gltf,
                    Position = new Vector3Dto { X = 5, Y = 5, Z = 0 }, Orientation = new Vector3Dto(), Scale = new Vector3Dto { X = 1, Y = 1, Z = 1 },
                    BoundingBox = new BoundingBoxDto { ComponentId = componentId, MinWorldX = 0, MinWorldY = 0, MinWorldZ = -1, MaxWorldX = 10, MaxWorldY = 10, MaxWorldZ = 4 },
                    UploadedUtc = DateTime.UtcNow,
                },
            });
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
            // A photo of the lobby (a non-panorama asset): with the 3D model drawn, the point cloud can be cropped and exported there.
            store.Assets.Add(new AssetRecord { Asset = Asset(store, projectId, assetClass, PhotoResourceId, "Lobby photo", AssetType.Image, new Vector3Dto { X = 4, Y = 5, Z = 1.5 }), StructureFolderId = siteFolderId });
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
        WriteTiles(Path.Combine(folder, "projects", ProjectResourceId.ToString(), "asset-file", PhotoResourceId.ToString(), "tile"), 1, 200);
        WritePointCloud(Path.Combine(folder, "projects", ProjectResourceId.ToString(), "pointcloud", "file", "lobby-scan"));
        for (int i = 0; i < OlderPlanResourceIds.Length; i++)
            WriteTiles(Path.Combine(folder, "projects", ProjectResourceId.ToString(), "asset-file", OlderPlanResourceIds[i].ToString(), "tile"), 1, 120 + 60 * i);
        Directory.CreateDirectory(Path.Combine(folder, "projects", ProjectResourceId.ToString(), "asset-document"));
        File.WriteAllBytes(Path.Combine(folder, "projects", ProjectResourceId.ToString(), "asset-document", VideoResourceId + ".webm"), Convert.FromBase64String(VideoWebm));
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
    /// The lobby scan in the Potree 2.0 layout the point-cloud URL names (lobby-scan/metadata.json beside hierarchy.bin and octree.bin):
    /// one octree node holding points every 0.5 m on the floor and the four walls of the 10 x 10 x 4 m room, positions only
    /// (int32 x, y, z times the scale plus the offset).
    /// </summary>
    private static void WritePointCloud(string folder)
    {
        Directory.CreateDirectory(folder);
        var points = new List<(double X, double Y, double Z)>();
        for (double a = 0; a <= 10; a += 0.5)
        {
            for (double b = 0; b <= 10; b += 0.5)
                points.Add((a, b, 0));
            for (double z = 0.5; z <= 4; z += 0.5)
                points.AddRange([(a, 0, z), (a, 10, z), (0, a, z), (10, a, z)]);
        }

        const double scale = 0.001;
        var octree = new MemoryStream();
        var writer = new BinaryWriter(octree);
        foreach (var (x, y, z) in points)
        {
            writer.Write((int)Math.Round(x / scale));
            writer.Write((int)Math.Round(y / scale));
            writer.Write((int)Math.Round((z + 1) / scale));
        }
        File.WriteAllBytes(Path.Combine(folder, "octree.bin"), octree.ToArray());

        var hierarchy = new byte[22];
        hierarchy[0] = 1; // a leaf node
        BitConverter.TryWriteBytes(hierarchy.AsSpan(2), points.Count);
        BitConverter.TryWriteBytes(hierarchy.AsSpan(14), octree.Length);
        File.WriteAllBytes(Path.Combine(folder, "hierarchy.bin"), hierarchy);

        File.WriteAllText(Path.Combine(folder, "metadata.json"), JsonSerializer.Serialize(new
        {
            version = "2.0", name = "lobby-scan", points = points.Count, projection = "", encoding = "DEFAULT",
            hierarchy = new { firstChunkSize = hierarchy.Length, stepSize = 4, depth = 0 },
            offset = new[] { 0.0, 0.0, -1.0 }, scale = new[] { scale, scale, scale }, spacing = 0.5,
            boundingBox = new { min = new[] { 0.0, 0.0, -1.0 }, max = new[] { 10.0, 10.0, 4.0 } },
            attributes = new[] { new { name = "position", description = "", size = 12, numElements = 3, elementSize = 4, type = "int32" } },
        }));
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
