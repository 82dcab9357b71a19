namespace WELSAVEL.R2S.Model.DataTransfer.WebApi.Analytics;

/// <summary>
/// Analytics data for a project.
/// </summary>
public class AnalyticsProjectDto
{
    /// <summary>
    /// The project name.
    /// </summary>
    public string ProjectName { get; set; }

    /// <summary>
    /// The project ID.
    /// </summary>
    public Guid ProjectId { get; set; }

    /// <summary>
    /// The project URL.
    /// </summary>
    public string ProjectUrl { get; set; }

    /// <summary>
    /// Is this a legacy project?
    /// </summary>
    public bool IsLegacyProject { get; set; }

    /// <summary>
    /// Does the project have point cloud data?
    /// </summary>
    public bool HasPointClouds { get; set; }

    /// <summary>
    /// Does the project have 3D model data?
    /// </summary>
    public bool Has3DModels { get; set; }

    /// <summary>
    /// Does the project have tag datasets?
    /// </summary>
    public bool HasTagDatasets { get; set; }

    /// <summary>
    /// Does the project have task datasets?
    /// </summary>
    public bool HasWorkDatasets { get; set; }

    /// <summary>
    /// The datasets contained within the project.
    /// </summary>
    public IList<AnalyticsDatasetDto> Datasets { get; set; }

    /// <summary>
    /// The asset classes.
    /// </summary>
    public IList<AnalyticsAssetClassDto> AssetClasses { get; set; }

    /// <summary>
    /// The surveys within the project.
    /// </summary>
    public IList<AnalyticsSurveyDto> Surveys { get; set; }
}
