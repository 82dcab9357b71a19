/*
 * Holds the dialog state for naming and describing a metadata filter preset, with fields backing
 * the Name, Description, preset id and visibility properties. Accept awaits the parent's OnSave
 * callback and then calls ForceClose, so the parent reads the entered values while the dialog is
 * still open.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;

namespace WELSAVEL.R2S.Model.Client.Components;

public partial class SaveMetadataFilterPresetDialog : ComponentBase
{
    bool isVisible;
    EventCallback onSave;
    ErrorService errorService;
    PromptDialogService promptDialogService;
    string name;
    string description;
    MetadataFilterPresetId presetId;

    /// <summary>
    /// The title is looked up through the localizer on each read, so it follows the current UI
    /// culture.
    /// </summary>
    public string Title => Loc[nameof(ModelClientStrings.SaveMetadataFilterPreset)];

    public bool IsVisible { get => isVisible; set => isVisible = value; }

    [Parameter]
    public EventCallback OnSave { get => onSave; set => onSave = value; }

    [Inject]
    protected ErrorService ErrorService
    {
        get { return errorService; }
        set { errorService = value; }
    }

    [Inject]
    protected PromptDialogService PromptDialogService
    {
        get { return promptDialogService; }
        set { promptDialogService = value; }
    }

    [CannotBeEmptyOrWhiteSpace]
    public string Name { get => name; set => name = value; }

    public string Description { get => description; set => description = value; }

    public MetadataFilterPresetId MetadataFilterPresetId { get => presetId; set => presetId = value; }

    async Task Accept()
    {
        // Saving is skipped only when both Name and Description are null, empty or whitespace; if
        // either has text, OnSave runs.
        if (string.IsNullOrWhiteSpace(Name) && string.IsNullOrWhiteSpace(Description))
        {
            return;
        }

        // ForceClose runs only after the awaited callback finishes, so an exception thrown by the
        // handler leaves the dialog open.
        await OnSave.InvokeAsync();

        ForceClose();
    }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }
}
