/*
 * Runs the panel that creates or edits one markup polygon shown in a 3D viewer. InitialiseAsync
 * either takes over the selected polygon or builds a new one and gives it to the markup engine in
 * create mode. The user then picks a markup type, which CheckSelectedMarkupType applies to Item,
 * clearing links that no longer fit, and links tags or assets through two dropdowns whose read
 * handlers search the project. SaveAsync runs SaveImplAsync through the error service, which
 * creates or saves the polygon and closes the mode, and then asks the parent to reload polygons
 * and signal a change. Change events from a shared service cause the same reload and turn off the
 * engine's create and edit flags, and HasCreatedOrLoadedEntity keeps initialisation from running
 * again until a close or change event clears it.
 */
using System.Collections;
using Codify.Common.Utility;
using Codify.Common.Utility.Colour;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.DataSource;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.Client.Validation;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.Client.Components.TextPanel;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Annotations.Components;

public partial class MarkupPolygonEdit : ComponentBase, IDisposable
{
    [Inject]
    public ErrorService ErrorService { get; set; }
    
    [Inject] 
    protected SecurityContext SecurityContext { get; set; } = default!;
    
    [Inject] 
    protected ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get; set; } = default!;
    
    [Inject] 
    protected IPermissionChecker Permissions { get; set; } = default!;

    [Inject] 
    protected PromptDialogService PromptDialogService { get; set; } = default!;
    
    [Inject]
    protected MarkupPolygonChangedService MarkupPolygonChangedService { get; set; } = default!;
    
    /// <summary>
    /// Built from every CreateMode value, so the shape list follows the enum. The selection is kept
    /// as a string because it is assigned straight to MarkupEngine.CreateMode and read back from
    /// it.
    /// </summary>
    private readonly IList<string> shapeTypes = Enum.GetValues<CreateMode>().Select(x => x.ToString()).ToList();
    private string selectedMarkupShapeType = CreateMode.Rectangle.ToString();

    /// <summary>
    /// OnParametersSetAsync overwrites this from the engine on every parameter pass, so a value set
    /// here lasts only until it is pushed to the engine, as InitialiseAsync does.
    /// </summary>
    public string SelectedMarkupShapeType
    {
        get => this.selectedMarkupShapeType;
        set => this.selectedMarkupShapeType = value;
    }

    [CascadingParameter]
    public Project CurrentProject { get; set; }
    
    [CascadingParameter]
    public Notification NotificationReference { get; set; } = default!;
    
    [Parameter, EditorRequired] 
    public ViewerMarkupEngine MarkupEngine { get; set; } = null!;
    
    [Parameter, EditorRequired]
    public EventCallback OnGetMarkupPolygons { get; set; }
    
    [Parameter, EditorRequired]
    public EventCallback OnMarkupChanged { get; set; }
        
    [Parameter, EditorRequired]
    public EventCallback<bool> CloseEditOrCreateMode { get; set; }

    [Parameter]
    public MarkupPolygon? SelectedMarkupPolygon { get; set; }

    [Parameter]
    public bool IsInCreateMode { get; set; }

    /// <summary>
    /// HasChanges on this tracker decides whether ConfirmCanClose asks the user before closing.
    /// </summary>
    private readonly ChangeTracker<MarkupPolygon> changeTracker = new();
    private readonly List<string> colourPickerColours = GetColourPickerColours();
    public bool HasCreatedOrLoadedEntity { get; set; }

    /// <summary>
    /// Held so that CheckSelectedMarkupType can call Rebind after clearing a link, which makes the
    /// dropdown run its read handler again and drop the stale selection.
    /// </summary>
    private TelerikDropDownList<Tag, int?> linkedTagTaskDropdown = null!;
    private TelerikDropDownList<Asset, int?> linkedAssetDropdown = null!;

    public bool HasChanges => this.changeTracker.HasChanges;

    public bool DoesMarkupHaveShape => this.HasShape;
    private bool doesMarkupHaveType;
    private bool doesMarkupHaveLink;

    public string linkValidation { get; }
    public string nameValidation { get; }

    public string? TagTaskLink { get; private set; }
    public string? AssetPlanLink { get; private set; }
    
    /// <summary>
    /// Link gives the task label, Info gives the tag label, and any other type gives null.
    /// </summary>
    private string LinkedTagOrTaskTitle => this.markupType == MarkupType.Link ? WELSAVEL.R2S.Model.Client.Localisation.ModelClientStrings.LinkedTaskDescription : 
                                       this.markupType == MarkupType.Info ? WELSAVEL.R2S.Model.Client.Localisation.ModelClientStrings.LinkedTagDescription : null;

    /// <summary>
    /// Polygonal gives the plan label, Linked gives the asset label, and any other type gives null.
    /// </summary>
    private string LinkedAssetOrPlanTitle => this.markupType == MarkupType.Polygonal ? WELSAVEL.R2S.Model.Client.Localisation.ModelClientStrings.LinkedPlanDescription : 
                                       this.markupType == MarkupType.Linked ? WELSAVEL.R2S.Model.Client.Localisation.ModelClientStrings.LinkedAssetDescription : null;

    /// <summary>
    /// Reads and writes go through GetRgbColour and SetRgbColour, so the rgba strings assigned
    /// during initialisation and type changes pass through that conversion.
    /// </summary>
    public string RgbColour { get => this.GetRgbColour(); set => this.SetRgbColour(value); }

    MarkupString DrawingInstructions { get; }
    public bool IsLocked { get; set; }
    
    /// <summary>
    /// The getter reads the id straight from Item, while the setter goes through LinkTag, so a
    /// dropdown bound here updates Item by way of that method. SelectedAssetId below works the same
    /// way with LinkAsset.
    /// </summary>
    private int? SelectedTagId { get => this.Item?.AssociatedTagId?.Value; set => this.LinkTag(value); }

    private int? SelectedAssetId { get => this.Item?.AssociatedAssetId?.Value; set => this.LinkAsset(value); }

    /// <summary>
    /// Holds the type the user picked before it is applied. CheckSelectedMarkupType compares it
    /// with Item.MarkupType and then either copies it into Item or puts it back to Item's type.
    /// </summary>
    private MarkupType markupType = MarkupType.None;

    private List<Tag> currentTagResults = null!;
    private List<Asset> currentAssetResults = null!; 
    
    private string LockMessage { get; }
    
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;
    /// <summary>
    /// Data, Polygonal and None are left out, so the user can never choose them here, though
    /// CheckSelectedMarkupType still handles Data.
    /// </summary>
    public IList<ValueAndDescription<MarkupType>> MarkupTypes {
        get
        {
            return Enum.GetValues<MarkupType>()
                .Where(x=> x != MarkupType.Data && x!= MarkupType.Polygonal && x!= MarkupType.None)
                .Select(x => new ValueAndDescription<MarkupType>(x, x.ToString())).ToList();
        }
    }
    
    public MarkupPolygon Item { get; set; }


    private List<ValueAndDescription<bool>> visibility = ValueAndDescription<bool>.ForEnum().ToList();
    private bool isNameValidationError;
    private bool isLinkValidationError;
    private bool lastSaveSucceeded;

    public bool HasUseBuildTools => this.CurrentProject.Context.Permissions.HasUseBuildTools;
    
    public bool CanManageAnnotations => this.CurrentProject.Context.Permissions.HasManageAnnotations;
    /// <summary>
    /// CanEdit, CanEditLock and CanLock all need the build tools and manage annotations permissions
    /// and an unlocked state.
    /// </summary>
    public bool CanEdit => this.HasUseBuildTools && this.CanManageAnnotations && !this.IsLocked;
    
    public bool CanEditLock => this.HasUseBuildTools && this.CanManageAnnotations && !this.IsLocked;
    public bool CanLock => this.HasUseBuildTools && this.CanManageAnnotations && !this.IsLocked;
    
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // The handler is removed in both CloseAsync and Dispose. Removing a handler that is
        // already gone does nothing in C#, so calling both is harmless.
        this.MarkupPolygonChangedService.MarkupPolygonChanged += this.MarkupPolygonChangedService_MarkupPolygonChanged;
        this.StateHasChanged();
    }

    /// <summary>
    /// An event handler must return void, so the service raising the event does not wait for this
    /// reload to finish.
    /// </summary>
    private async void MarkupPolygonChangedService_MarkupPolygonChanged(object? sender, EventArgs e)
    {
        await this.OnGetMarkupPolygons.InvokeAsync();
        await this.OnMarkupChanged.InvokeAsync();

        // Clearing this flag lets the next InitialiseAsync call load or create a polygon again.
        this.HasCreatedOrLoadedEntity = false;
        if(this.MarkupEngine != null)
        {
            this.MarkupEngine.IsInCreateMode = false;
            this.MarkupEngine.IsInEditMode = false;
        }
    }

    /// <summary>
    /// Does the same reload and flag reset as the change handler, but also unsubscribes first, so
    /// later change events no longer reach this component.
    /// </summary>
    public async Task CloseAsync()
    {
        this.MarkupPolygonChangedService.MarkupPolygonChanged -= this.MarkupPolygonChangedService_MarkupPolygonChanged;

        await this.OnGetMarkupPolygons.InvokeAsync();
        await this.OnMarkupChanged.InvokeAsync();

        this.HasCreatedOrLoadedEntity = false;
        if (this.MarkupEngine != null)
        {
            this.MarkupEngine.IsInCreateMode = false;
            this.MarkupEngine.IsInEditMode = false;
        }
    }

    public void Dispose()
    {
        this.MarkupPolygonChangedService.MarkupPolygonChanged -= this.MarkupPolygonChangedService_MarkupPolygonChanged;
    }

    /// <summary>
    /// Has three outcomes. It adopts SelectedMarkupPolygon when one exists, nothing is loaded yet
    /// and create mode is off. It builds a new polygon when create mode is on and nothing is
    /// created yet. Otherwise it does nothing, so repeated calls do nothing until
    /// HasCreatedOrLoadedEntity is cleared.
    /// </summary>
    public async Task InitialiseAsync(Tag? currentTag, bool isTagTypeTask)
    {
        if (this.SelectedMarkupPolygon is not null && (!this.HasCreatedOrLoadedEntity && !this.IsInCreateMode))
        {
            this.HasCreatedOrLoadedEntity = true;
            this.Item = this.SelectedMarkupPolygon;
            this.markupType = this.SelectedMarkupPolygon.MarkupType;
            this.doesMarkupHaveType = true;
            this.doesMarkupHaveLink = true;
        }
        else if (!this.HasCreatedOrLoadedEntity && this.IsInCreateMode)
        {
            this.HasCreatedOrLoadedEntity = true;

            // For ZIndex, Max over an empty list of int? gives null, null + 1 stays null, and ??
            // then gives 1. With existing z-indexes 2 and 5 the new polygon gets 6 and sits above
            // them.
            this.Item = new MarkupPolygon(this.CurrentProject.Context)
            {
                ParentAssetId = (AssetId)this.MarkupEngine.Viewer.AssetId!.Value,
                MarkupPolygonId = (MarkupPolygonId)(-1),
                CreatedByUserId = (int)this.SecurityContext.UserId!.Value, 
                IsLocked = false,
                IsPublic = false,
                LineColour = 0,
                ZIndex = this.MarkupEngine.Polygons.Max(p => (int?)p.ZIndex) + 1 ?? 1,
                PolygonPoints = new List<MarkupPolygonPoint>(),
                MarkupType = MarkupType.None
            };

            // A task tag gives a Link markup and any other tag gives Info. The tag's id, name and
            // dataset id are copied so the tag search can put this tag back in its results if a
            // page leaves it out.
            if (currentTag != null)
            {
                this.Item.MarkupType = isTagTypeTask ? MarkupType.Link : MarkupType.Info;
                this.Item.AssociatedTagId = currentTag.TagId;
                this.Item.AssociatedTagName = currentTag.Name;
                this.Item.AssociatedTagDatasetId = currentTag.TagDatasetId;
            }

            // A new polygon made from a tag is named "<tag name> - Link" and given a fixed colour
            // for its type. Both flags are set so the type and link count as already chosen.
            if (currentTag != null)
            {
                this.markupType = this.Item.MarkupType;
                this.Item.Name = $"{currentTag.Name} - Link";

                if (this.Item.MarkupType == MarkupType.Info)
                {
                    this.RgbColour = "rgba(64, 64, 128, 1)";
                }

                if (this.Item.MarkupType == MarkupType.Link)
                {
                    this.RgbColour = "rgba(0, 204, 68, 1)";
                }
                
                this.doesMarkupHaveType = true;
                this.doesMarkupHaveLink = true;
            }

            // The engine is switched to create mode with the chosen shape before the polygon is
            // added, so the user's drawing builds up this Item. The redraw comes last so the added
            // polygon shows.
            this.MarkupEngine.IsInCreateMode = true;
            this.MarkupEngine.CreateMode = this.SelectedMarkupShapeType;
            await this.MarkupEngine.Viewer.SetCursor("crosshair");
            await this.MarkupEngine.AddMarkupPolygon(this.Item);
            this.MarkupEngine.Viewer.RequestRedraw();
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        //Used to update the shape in the Property Window when the user changes it in the current view.
        if(this.MarkupEngine != null)
        {
            // Keeps the property panel's shape in step with the shape chosen in the viewer.
            this.SelectedMarkupShapeType = this.MarkupEngine.CreateMode;
        }
    }

    /// <summary>
    /// Does nothing when the user declines the prompt. Otherwise it reloads polygons, which brings
    /// back the stored versions, and then leaves the mode.
    /// </summary>
    public async Task CancelButtonClicked() 
    {
        if (await ConfirmCanClose())
        {
            await this.OnGetMarkupPolygons.InvokeAsync();
            await this.OnMarkupChanged.InvokeAsync();
            
            await this.CloseEditOrCreateMode.InvokeAsync();
        }
    }

    /// <summary>
    /// Returns true straight away when nothing has changed. Otherwise it returns the user's answer,
    /// with a title that depends on whether a create or an edit is being cancelled.
    /// </summary>
    public async Task<bool> ConfirmCanClose() 
    {
        if (this.changeTracker.HasChanges)
        {
            return await this.PromptDialogService.ShowQuestionMessageBoxAsync(
                this.IsInCreateMode ? ModelClientStrings.CancelMarkupCreate : ModelClientStrings.CancelMarkupEdit,
                ModelClientStrings.CancelMarkupConfirmation);
        }
        
        return true;
    }

    /// <summary>
    /// The success notice and reload happen only when DeleteAsync reports that the user confirmed.
    /// </summary>
    public async Task TryDeleteAsync()
    {
        if (await this.DeleteAsync())
        {
            this.NotificationReference.ShowSaveSuccessNotification();

            await this.OnGetMarkupPolygons.InvokeAsync();
            await this.OnMarkupChanged.InvokeAsync();
        }
    }

    public async Task<bool> DeleteAsync()
    {
        if (await this.PromptDialogService.ShowWarningMessageBoxAsync(ModelClientStrings.DeleteMarkup,
            ModelClientStrings.DeleteMarkupBody,
            ModelClientStrings.Delete,
            DialogButtonClass.Danger))
        {
            // Deletes using the id of SelectedMarkupPolygon rather than Item, then closes the mode
            // with true.
            await this.CurrentProject.Markups.DeleteMarkupPolygon(this.SelectedMarkupPolygon!.MarkupPolygonId!.Value);
            await this.CloseEditOrCreateMode.InvokeAsync(true);

            return true;
        }

        return false;
    }

    /// <summary>
    /// The notice depends on lastSaveSucceeded, which SaveImplAsync sets only after the create or
    /// save call returns.
    /// </summary>
    public async Task SubmitAsync()
    {
        await this.SaveAsync();
        if (this.lastSaveSucceeded)
        {
            this.NotificationReference.ShowSaveSuccessNotification();
        }
    }

    public async Task SaveAsync()
    {
        // Reset first so that an earlier success is not reported for a save that fails.
        this.lastSaveSucceeded = false;
        // SaveImplAsync runs through the error service, and HandleConcurrencyException is given as
        // the handler that reloads on failure. The reload below runs after that call returns.
        await this.ErrorService.WithErrorHandlingAsync(() => this.SaveImplAsync(), ex => this.HandleConcurrencyException(ex));

        await this.OnGetMarkupPolygons.InvokeAsync();
        await this.OnMarkupChanged.InvokeAsync();
    }
    
    private async Task SaveImplAsync()
    {
        var entity = this.Item;
        
        // A polygon that has no creator is given the current user's id.
        if (!entity.CreatedByUserId.HasValue)
        {
            entity.CreatedByUserId = (int)this.SecurityContext.UserId!.Value;
        }

        // These checks clear the links that do not fit the type. Data keeps no link, Info and Link
        // keep only the tag, and Linked and Polygonal keep only the asset. For example, an Info
        // markup that still carries an asset id is saved with the tag only.
        if (entity.MarkupType == MarkupType.Data)
        {
            entity.AssociatedAssetId = null;
            entity.AssociatedTagId = null;
        }

        if (entity.MarkupType == MarkupType.Info || entity.MarkupType == MarkupType.Link)
        {
            entity.AssociatedAssetId = null;
        }

        if (entity.MarkupType == MarkupType.Linked || entity.MarkupType == MarkupType.Polygonal)
        {
          entity.AssociatedTagId = null;
        }

        // IsInCreateMode decides between creating a new record and saving the existing one.
        if (this.IsInCreateMode)
        {
            await this.CurrentProject.Markups.CreateMarkupPolygon(entity);
        }
        else
        {
            await this.CurrentProject.Markups.SaveMarkupPolygon(entity);
        }

        // Set only once persistence has returned, and before the mode is closed with false.
        this.lastSaveSucceeded = true;

        await this.CloseEditOrCreateMode.InvokeAsync(false);
    }

    /// <summary>
    /// The first type chosen for a None polygon is applied without a prompt. Changing a type that
    /// is already set needs the user to confirm.
    /// </summary>
    public async Task CheckSelectedMarkupType()
    {
        if (this.Item.MarkupType == MarkupType.None)
        {
            this.Item.MarkupType = this.markupType;
            this.doesMarkupHaveType = true;

            if (this.markupType == MarkupType.Data)
            {
                this.RgbColour = "rgba(240, 145, 13, 1)";
                // The name number is the highest z-index plus 1. With z-indexes 1 and 3 it gives
                // "Note - 4". With no polygons, Max gives null, GetValueOrDefault gives 0, and the
                // name is "Note - 1".
                this.Item.Name = $"Note - {this.MarkupEngine.Polygons.Select(p=> p.ZIndex).Max().GetValueOrDefault() + 1}";
                this.doesMarkupHaveLink = true;
            }
        }
        else if(this.Item.MarkupType != this.markupType)
        {
            if (await this.PromptDialogService.ShowQuestionMessageBoxAsync(ModelClientStrings.ChangeMarkupType, ModelClientStrings.ChangeMarkupTypeBody))
            {
                this.Item.MarkupType = this.markupType;

                // In create mode the name and link flag are reset so the user has to supply them
                // again for the new type.
                if (this.IsInCreateMode)
                {
                    this.Item.Name = null;
                    this.doesMarkupHaveLink = false;
                }
                
                // Each branch clears one side of the links and rebinds that dropdown. The final
                // branch clears both and marks the link as satisfied.
                if (this.Item.MarkupType == MarkupType.Info || this.Item.MarkupType == MarkupType.Link)
                {
                    this.Item.AssociatedTagId = null;
                    this.Item.AssociatedTagName = null;
                    this.linkedTagTaskDropdown?.Rebind();
                }
                else if(this.Item.MarkupType == MarkupType.Linked || this.Item.MarkupType == MarkupType.Polygonal)
                {
                    this.Item.AssociatedAssetId = null;
                    this.Item.AssociatedAssetName = null;
                    this.linkedAssetDropdown?.Rebind();
                }
                else
                {
                    this.Item.AssociatedTagId = null;
                    this.Item.AssociatedTagName = null;
                    this.Item.AssociatedAssetId = null;
                    this.Item.AssociatedAssetName = null;
                    this.doesMarkupHaveLink = true;
                }

                if (this.Item.MarkupType == MarkupType.Data)
                {
                    this.RgbColour = "rgba(240, 145, 13, 1)";
                    this.Item.Name = $"Note - {this.MarkupEngine.Polygons.Select(p=> p.ZIndex).Max().GetValueOrDefault() + 1}";
                }
            }
            else
            {
                // If the user declines, the pending type goes back to Item's type, so the selector
                // shows the old value again.
                this.markupType = this.Item.MarkupType;
            }
        }
    }

    public async Task SearchForTagsOrTasks(DropDownListReadEventArgs args)
    {
        // The request is forced to page 1 with 50 items, so the list holds at most 50 matches plus
        // the appended current tag.
        args.Request.Page = 1;
        args.Request.PageSize = 50;

        var parameters = args.Request.ToFilterParameters<Tag>();
        
        args.Data = await this.SearchForTagsOrTasksAsync(parameters);
    }

    private async Task<IEnumerable> SearchForTagsOrTasksAsync(PageSortFilterParameters parameters)
    {
        // Info markups search Data datasets, and every other type searches Construction.
        var datasetType = this.Item.MarkupType == MarkupType.Info ? DatasetType.Data : DatasetType.Construction;

        try
        {
            var datasetOrTaskPages = await this.CurrentProject.Context.Tags.FindAll(parameters, datasetType);

            // The current linked tag is added when the page does not contain it, so the dropdown
            // can still show the selected value.
            if (this.Item.AssociatedTagId.HasValue && (!datasetOrTaskPages.Any(x => x.TagId == this.Item.AssociatedTagId)))
            {
                datasetOrTaskPages.Add(new Tag(this.CurrentProject.Context)
                {
                    TagId = this.Item.AssociatedTagId.Value,
                    Name = this.Item.AssociatedTagName,
                    TagDatasetId = this.Item.AssociatedTagDatasetId
                });
            }
            
            // The sorted list is kept in currentTagResults as well as returned to the dropdown.
            this.currentTagResults = datasetOrTaskPages.OrderBy(x => x.Name).ToList();
        
            return this.currentTagResults;
        }
        catch (Exception e)
        {
            // On any exception the dropdown receives an empty list.
            return Enumerable.Empty<Tag>();
        }
    }

    public async Task SearchForAssetsOrPlans(DropDownListReadEventArgs args)
    {
        args.Request.Page = 1;
        args.Request.PageSize = 50;

        var parameters = args.Request.ToFilterParameters<Asset>();

        args.Data = await this.SearchForAssetsOrPlansAsync(parameters);
    }

    private async Task<IEnumerable> SearchForAssetsOrPlansAsync(PageSortFilterParameters parameters)
    {
        // Linked markups search the equipment and system asset types, and every other type
        // searches drawings only.
        var types = this.Item.MarkupType != MarkupType.Linked   
            ? new List<AssetType>() { AssetType.Drawing }
            : new List<AssetType>
            {
                AssetType.Equipment,
                AssetType.Subsystem,
                AssetType.System,
                AssetType.Systems,
                AssetType.Component
            };

        try
        {
            var assetPages = await this.CurrentProject.Context.Assets.FindAll(parameters, types);
            
            // As with tags, the current asset is appended when it is missing so its selection
            // stays visible.
            if (this.Item.AssociatedAssetId.HasValue && (!assetPages.Any(x => x.AssetId == this.Item.AssociatedAssetId)))
            {
                assetPages.Add(new Asset(this.CurrentProject.Context)
                {
                    AssetId = this.Item.AssociatedAssetId.Value,
                    Name = this.Item.AssociatedAssetName
                });
            }

            this.currentAssetResults = assetPages.OrderBy(x => x.Name).ToList();

            return this.currentAssetResults;
        }
        catch (Exception e)
        {
            return Enumerable.Empty<Asset>();
        }
    }

    /// <summary>
    /// The exception itself is not used. The handler only reloads polygons and raises the change
    /// callback.
    /// </summary>
    private async Task HandleConcurrencyException(Exception ex)
    {
        await this.OnGetMarkupPolygons.InvokeAsync();
        await this.OnMarkupChanged.InvokeAsync();
    }

    private async Task SetMarkupLinkColour()
    {
        await ErrorService.WithErrorHandlingAsync(() => this.SetMarkupLinkColourImpl(), ex => this.HandleConcurrencyException(ex));
    }
    private async Task SetMarkupLinkColourImpl()
    {
        // Copies the lock state and line colour onto the engine's drawable and redraws it. Nothing
        // happens when Item has no id or the engine has no drawable for it.
        if (this.Item?.MarkupPolygonId is not null && this.MarkupEngine.TryGetMarkupPolygon(this.Item.MarkupPolygonId.Value, out MarkupPolygonDrawable? markup))
        {
            markup.Markup.IsLocked = this.Item!.IsLocked;
            markup.Markup.LineColour = this.Item.LineColour;

            await markup.Redraw();
        }
    }

    private static List<string> GetColourPickerColours()
    {
        // Gives the fixed palette, in order, for the colour picker as RgbaColour strings.
        return new List<string>()
        {
            RgbaColour.Red.ToString(),
            RgbaColour.Green.ToString(),
            RgbaColour.Blue.ToString(),
            RgbaColour.White.ToString(),
            RgbaColour.Yellow.ToString(),
            RgbaColour.Orange.ToString(),
            RgbaColour.Purple.ToString(),
            RgbaColour.Grey.ToString(),
            RgbaColour.DarkGrey.ToString(),
            RgbaColour.CodifyGreen.ToString()
        };
    }
}
