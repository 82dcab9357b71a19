using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.Model;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components;

public partial class PointCloudViewerAdvancedSettingsPanel
{
    #region Saved settings
    private string savedSettings;
    private double savedViewDistance;
    #endregion

    #region Constant presets
    private SettingsQuality savedQuality;
    private string lowSettings;
    private double lowDistance;
    private string mediumSettings;
    private double mediumDistance;
    private string highSettings;
    private double highDistance;
    #endregion

    #region Parameters
    /// <summary>
    /// the value of global visual settings.
    /// </summary>
    [Inject]
    public GlobalVisualSettings GlobalVisualSettings { get; set; }
    /// <summary>
    /// the value of point cloud viewer settings.
    /// </summary>
    public PointCloudViewerSettings PointCloudViewerSettings => GlobalVisualSettings.PointCloudViewerSettings;
    /// <summary>
    /// the value of current project.
    /// </summary>
    [EditorRequired, Parameter] public Project CurrentProject { get; set; }
    /// <summary>
    /// the value of visual settings.
    /// </summary>
    [EditorRequired, Parameter] public ProjectVisualSettings VisualSettings { get; set; }
    /// <summary>
    /// the value of visibility changed.
    /// </summary>
    [EditorRequired, Parameter]
    public EventCallback VisibilityChanged { get; set; }
    /// <summary>
    /// the value of settings level changed.
    /// </summary>
    [EditorRequired, Parameter]
    public EventCallback<string> SettingsLevelChanged { get; set; }
    /// <summary>
    /// the value of settings level.
    /// </summary>
    [EditorRequired, Parameter]
    public SettingsQuality SettingsLevel { get; set; }
    #endregion

    #region Properties

    /// <summary>
    /// the value of point cloud limit.
    /// </summary>
    public partial double PointCloudLimit { get; set; }
    
    /// <summary>
    /// the value of CSS class name for the button.
    /// </summary>
    private string buttonClass => isOpen ? "is-open fa-solid fa-angle-up" : "is-closed fa-solid fa-angle-down";
    /// <summary>
    /// the value of CSS class name for the body.
    /// </summary>
    private string bodyClass => isOpen ? "" : "is-closed";
    /// <summary>
    /// the value of available point size types.
    /// </summary>
    public string[] AvailablePointSizeTypes => Enum.GetNames(typeof(PointSizeType));
    /// <summary>
    /// the value of available point shapes.
    /// </summary>
    public string[] AvailablePointShapes => Enum.GetNames(typeof(PointShape));
    /// <summary>
    /// the value of selected point size type.
    /// </summary>
    public string SelectedPointSizeType => GlobalVisualSettings.PointCloudViewerSettings.PointSizeType.ToString();
    /// <summary>
    /// the value of selected point shape.
    /// </summary>
    public string SelectedPointShape => GlobalVisualSettings.PointCloudViewerSettings.PointShape.ToString();
    /// <summary>
    /// determines whether open.
    /// </summary>
    private bool isOpen;
    /// <summary>
    /// the value of is open.
    /// </summary>
    public bool IsOpen
    {
        get => isOpen;
        set
        {
            // Assigning the value already held returns early without touching the field.
            if (isOpen == value)
                return;
            isOpen = value;
        }
    }
    #endregion

    /// <summary>
    /// the value of notifications disabled.
    /// </summary>
    public bool NotificationsDisabled { get; set; }
    /// <summary>
    /// Performs switch to settings.
    /// </summary>
    public void SwitchToSettings(GlobalVisualSettings settings)
    {
        // Notifications stay disabled while the values are applied one by one. The finally block
        // turns them back on and sends one project notification and one settings change, even if
        // applying a value throws.
        NotificationsDisabled = true;
        try
        {
            OnPointCloudRenderDistanceValueChanged(settings.PointCloudRenderDistance);
            OnPointCloudSizeValueChanged(settings.PointCloudViewerSettings.PointCloudSize);
            // The stored limit is a raw point count and is passed in millions, e.g. 5,000,000
            // points becomes 5.
            OnPointCloudLimitValueChanged(settings.PointCloudViewerSettings.PointCloudLimit / 1e6);
            OnMinNodeSizeChanged(settings.PointCloudViewerSettings.MinNodeSize);
            // Shape and size type are passed as enum names, matching the strings in
            // AvailablePointShapes and AvailablePointSizeTypes.
            OnPointCloudShapeValueChanged(settings.PointCloudViewerSettings.PointShape.ToString());
            OnPointCloudTypeValueChanged(settings.PointCloudViewerSettings.PointSizeType.ToString());
            OnBrightnessChanged(settings.PointCloudViewerSettings.Brightness);
        }
        finally
        {
            // Notifications are re-enabled before the project and settings notifications below, so
            // those calls run with NotificationsDisabled false.
            NotificationsDisabled = false;
            CurrentProject.NotifyVisualSettingsChanged();
            OnSettingsChanged();
        }
    }

    #region Generic services
    /// <summary>
    /// the value of Loc.
    /// </summary>
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }
    #endregion Generic services
}
