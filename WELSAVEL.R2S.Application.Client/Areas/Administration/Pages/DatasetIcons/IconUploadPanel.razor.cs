using System.Net.Http.Headers;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Properties;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.DatasetIcons;

/// <summary>
/// Partial class implementing the upload panel component.
/// </summary>
public partial class IconUploadPanel : ComponentBase
{
    private Notification _notification;
    private List<string> _iconResourceNames;
    private List<string> _allowedFileExtension;
    private string _existingIconName;
    private EventCallback _onCompleted;
    [Inject] private IConfiguration Configuration { get; init; }

    /// <summary>
    /// Gets or sets the resource name [URI string].
    /// </summary>
    [Parameter]
    public string ResourceName { get; set; }

    /// <summary>
    /// Gets or sets a reference to the application's notification object.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public Notification NotificationReference
    {
        get => _notification;
        set => _notification = value;
    }

    /// <summary>
    /// Names checked against when a new icon is uploaded, to reject a clash.
    /// </summary>
    [Parameter]
    public List<string> IconResourceNames
    {
        get => _iconResourceNames;
        set => _iconResourceNames = value;
    }

    [Parameter]
    public List<string> AllowedFileExtensions
    {
        get => _allowedFileExtension;
        set => _allowedFileExtension = value;
    }

    /// <summary>
    /// When set, the upload replaces this icon and keeps its name.
    /// </summary>
    [Parameter]
    public string ExistingIconName
    {
        get => _existingIconName;
        set => _existingIconName = value;
    }

    /// <summary>
    /// Raised only after a successful upload that passed the name check.
    /// </summary>
    [Parameter]
    public EventCallback OnCompleted
    {
        get => _onCompleted;
        set => _onCompleted = value;
    }

    [Inject] public IconSettings IconSettings { get; init; }
    [Inject] protected PromptDialogService PromptDialogService { get; init; }
    [Inject] private IStringLocalizer<Localisation.ApplicationClientStrings> Loc { get; init; }

    /// <summary>
    /// Gets the maximum size of a dataset icon file according to the client's configuration.
    /// </summary>
    public int MaxFileSize => Configuration.GetValue("MaxDatasetIconFileSize", 1048576);

    /// <summary>
    /// Gets or sets a reference to the upload component.
    /// </summary>
    public TelerikUpload IconUploader { get; set; }

    public bool HasFileBeenUploaded { get; set; }
    public bool CanEnterFileName { get; set; }
    public string ResourceUri { get; }

    /// <summary>
    /// Gets or sets the name of the icon to be uploaded.
    /// </summary>
    public string FileName { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Path.GetFileNameWithoutExtension returns null for a null ResourceName, and Replace would
        // then throw, so ResourceName must be set before initialization.
        FileName = Path.GetFileNameWithoutExtension(ResourceName).Replace(" ", "_");
        // With an existing icon the name can be edited at once. Otherwise this waits for a valid
        // file selection.
        CanEnterFileName = !string.IsNullOrEmpty(ExistingIconName);
    }
}
