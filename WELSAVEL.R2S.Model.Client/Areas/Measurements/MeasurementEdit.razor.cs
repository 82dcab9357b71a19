/*
 * Drives the panel for creating, editing, saving, deleting or cancelling one measurement shown in
 * the 3D viewer. On each parameter update it claims the modal slot, then either wraps the supplied
 * Measurement or builds a new one from the viewer's current asset, camera and selected tab, and
 * sets the engine's create and edit flags to match. The engine object in SelectedMeasurement holds
 * the live points, which are copied onto Item just before saving. Saves, and confirmed deletes and
 * cancels, end by calling CloseEditOrCreateMode, and the change tracker decides whether cancelling
 * must ask first.
 */
using System.Collections;
using Codify.Common.Utility;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.DataSource;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.Client.Validation;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Components.Measurements;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.SelectionHelper;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Measurements
{
    public partial class MeasurementEdit : ComponentBase, IDisposable
    {
        private readonly DebounceService debounceService = new(100);
        [Inject] public ErrorService ErrorService { get; set; } = default!;
        [Inject] protected PromptDialogService PromptDialogService { get; set; } = default!;
        [Inject] protected MeasurementService MeasurementService { get; set; } = default!;
        [Inject] protected ModalManager ModalManager { get; set; } = default!;
        [Inject] protected SecurityContext SecurityContext { get; set; } = default!;
        [Inject] protected IPermissionChecker Permissions { get; set; } = default!;
        [Inject] protected ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get; set; } = default!;
        [Parameter] public IMeasurement? SelectedMeasurement { get; set; } = default;
        [Parameter] public Measurement? SelectedMeasurementModel { get; set; } = default;
        [Parameter] public MeasurementType SelectedTab { get; set; }
        [Parameter] public bool IsInCreateMode { get; set; }
        [Parameter] public bool IsInEditMode { get; set; }
        /// <summary>
        /// Called with true after a confirmed cancel and with false after a save, a delete or the
        /// load wait timing out; the timeout passes a null measurement.
        /// </summary>
        [Parameter, EditorRequired] public Action<IMeasurement, bool> CloseEditOrCreateMode { get; set; } = default!;
        [Parameter, EditorRequired] public ViewerMeasurementEngine MeasurementEngine { get; set; } = default!;
        [Parameter, EditorRequired] public DisplayMeasurementUnit DisplayMeasurementUnit { get; set; }
        [Parameter, EditorRequired] public EventCallback OnMeasurementChanged { get; set; } = default!;
        [Parameter] public IList<Measurement>? Measurements { get; set; }
        [Parameter] public EventCallback<bool> ShowLockMessage { get; set; }
        [CascadingParameter] public Project? CurrentProject { get; set; } = default!;
        [CascadingParameter] public Notification? NotificationReference { get; set; } = default!;
        public PointDragEngine? DragEngine { get; set; }
        /// <summary>
        /// Falls back to Point while Item is still unassigned, since Item is only set during the
        /// first parameter update.
        /// </summary>
        public MeasurementType MeasurementType => Item?.MeasurementType ?? MeasurementType.Point;
        public bool HasCreatedOrLoadedEntity { get; set; } = false;
        public bool HasChanges => changeTracker.HasChanges;
        public bool IsLocked { get; set; }
        private int? SelectedTagId { get; set; }
        public string? nameValidation => isNameValidationError ? "required-error" : null;
        public bool HasUseBuildTools => SecurityContext.HasUseBuildTools;
        /// <summary>
        /// An unlocked measurement needs edit permission; a locked one needs the unlock permission
        /// through CanLock, which is false whenever IsLocked is false.
        /// </summary>
        public bool CanEditLock => (!IsLocked && CanEdit) || (IsLocked && CanLock);
        public bool CanLock => IsLocked && SecurityContext.HasUnlockMeasurement;
        public bool CanEdit => SecurityContext.HasEditMeasurements;
        private bool isNameValidationError;
        /// <summary>
        /// Its HasChanges flag decides whether ConfirmCanClose shows a prompt or closes straight
        /// away.
        /// </summary>
        private readonly ChangeTracker<Measurement> changeTracker = new();
        private List<ValueAndDescription<bool>> visibility = new();
        private TelerikDropDownList<Tag, int?>? linkedTagTaskDropdown;
        private List<Tag>? currentTagResults;
        public Measurement Item { get; set; } = default!;
        public SharedSelectionHelper SelectionHelper { get; set; } = default!;
        private bool isSaving;
        [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;
        /// <summary>
        /// Builds the two base visibility choices first, then appends the preview choice when a
        /// permission check passes, so the list ends with two or three entries.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            PopulateMeasurementVisibility();
            var hasBuildTools = await Permissions.UserHasPermission(Permission.UseBuildTools);
            var hasPreviewTools = await Permissions.UserHasPermission(Permission.UseBuildTools);
            if (hasBuildTools || hasPreviewTools)
            {
                PopulateMeasurementVisibility(true);
            }
        }
        /// <summary>
        /// Without addPermission the list is replaced with the creator-only (false) and public
        /// (true) options; with it, a third true-valued option is appended to whatever list exists,
        /// so it must follow a call that built the base list.
        /// </summary>
        private List<ValueAndDescription<bool>> PopulateMeasurementVisibility(bool addPermission = false)
        {
            if (!addPermission)
            {
                visibility = new()
                {
                    new() { Value = false, Description = ModelClientStrings.CreatorOnly },
                    new() { Value = true, Description = ModelClientStrings.Public },
                };
            }
            else
            {
                visibility.Add(new() { Value = true, Description = ModelClientStrings.LinearPreview });
            }
            return visibility;
        }
        protected override async Task OnParametersSetAsync()
        {
            await HandleOnParameterUpdate();
        }
        private async Task HandleOnParameterUpdate(Tag? associatedTag = null)
        {
            // If the modal slot can't be claimed for this editor, the update stops here and leaves
            // Item and the engine flags as they were.
            if (!ModalManager.TryStartModalMode(ModalOwner.MeasurementEdit, null))
            {
                return;
            }
            // Polls every 200 ms until a model arrives, create mode is set or an entity is already
            // loaded; attempts reaches 31 after 31 waits, about 6.2 seconds, and the editor then
            // closes with a null measurement.
            var attempts = 0;
            while (!HasCreatedOrLoadedEntity && !IsInCreateMode && SelectedMeasurementModel == null)
            {
                await Task.Delay(200);
                attempts++;
                if (attempts > 30)
                {
                    CloseEditOrCreateMode.Invoke(null!, false);
                    return;
                }
            }
            // Only the first update loads anything; HasCreatedOrLoadedEntity stops later parameter
            // updates from replacing Item and discarding edits.
            if (SelectedMeasurementModel != null && !HasCreatedOrLoadedEntity && !IsInCreateMode)
            {
                HasCreatedOrLoadedEntity = true;
                Item = SelectedMeasurementModel;
                MeasurementEngine.IsInEditMode = true;
                MeasurementEngine.IsInCreateMode = false;
            }
            else if (!HasCreatedOrLoadedEntity && IsInCreateMode)
            {
                // New measurements get a placeholder id of -1 and a default name built from tab,
                // running count and source; for example, with two existing measurements of the
                // selected type the number is 3, followed by the point cloud label or the asset's
                // type and name.
                Item = new Measurement(CurrentProject!.Context)
                {
                    ParentAssetId = MeasurementEngine.Viewer.View.IsPointCloudMode || MeasurementEngine.Viewer.AssetId == null ? null : MeasurementEngine.Viewer.AssetId,
                    CameraPosition = MeasurementEngine.Viewer.View.Position,
                    MeasurementId = -1,
                    CreatedByUserId = (int)SecurityContext.UserId!,
                    IsLocked = false,
                    IsPublic = false,
                    MeasurementType = SelectedTab,
                    Name = $"{SelectedTab} {(Measurements?.Count(x => x.MeasurementType == SelectedTab) ?? 0) + 1} - {(MeasurementEngine.Viewer.Asset == null || MeasurementEngine.Viewer.View.IsPointCloudMode ? ModelClientStrings.PointCloud : MeasurementEngine.Viewer.Asset.AssetType.GetDescription() + " - " + MeasurementEngine.Viewer.Asset.Name)}",
                    AssociatedTagId = associatedTag?.TagId,
                    AssociatedTagName = associatedTag?.Name,
                    AssociatedTagDatasetId = associatedTag?.TagDatasetId,
                };
                HasCreatedOrLoadedEntity = true;
                MeasurementEngine.IsInEditMode = false;
                MeasurementEngine.IsInCreateMode = true;
            }
            if (SelectedMeasurement != null)
            {
                // Locked measurements are left unselected in the viewer.
                SelectedMeasurement.IsSelected = !Item.IsLocked;
            }
            // Point cloud icons are hidden on both the 2D overlay and perspective cameras while
            // the editor is open.
            await MeasurementEngine.Viewer.LayerManager.Disable(MeasurementEngine.Viewer.Scene.PrimaryOverlay2DCamera, Layer.PointCloudIcons);
            await MeasurementEngine.Viewer.LayerManager.Disable(MeasurementEngine.Viewer.Scene.PrimaryPerspectiveCamera, Layer.PointCloudIcons);
            StateHasChanged();
        }
        private async Task TryCancelAsync()
        {
            // Closing only happens after confirmation, and the parent is told to refresh before
            // the editor closes.
            if (await ConfirmCanClose())
            {
                await OnMeasurementChanged.InvokeAsync();
                CloseEditOrCreateMode.Invoke(SelectedMeasurement, true);
            }
        }
        protected async Task CancelButtonClicked()
        {
            await TryCancelAsync();
        }
        protected async Task TrySaveAsync()
        {
            await SaveAsync();
            NotificationReference?.ShowSaveSuccessNotification();
        }
        private async Task TryDeleteAsync()
        {
            if (await DeleteAsync())
            {
                NotificationReference?.ShowSaveSuccessNotification();
                await OnMeasurementChanged.InvokeAsync();
            }
        }
        public async Task<bool> ConfirmCanClose()
        {
            // Without tracked changes the editor closes without asking; otherwise the prompt
            // wording depends on create versus edit mode and the user's answer is returned.
            if (changeTracker.HasChanges)
            {
                return await PromptDialogService.ShowQuestionMessageBoxAsync(IsInCreateMode
                ? ModelClientStrings.CancelMeasurementCreate
                : ModelClientStrings.CancelMeasurementEdit,
                ModelClientStrings.CancelMeasurementConfirmation);
            }
            return true;
        }
        public async Task<bool> DeleteAsync()
        {
            // Returns the dialog answer, so TryDeleteAsync notifies and refreshes only when the
            // user confirmed.
            var result = await PromptDialogService.ShowWarningMessageBoxAsync(
                        ModelClientStrings.DeleteMeasurement,
                        ModelClientStrings.DeleteMeasurementBody,
                        ModelClientStrings.Delete,
                        DialogButtonClass.Danger);
            if (result)
            {
                await CurrentProject!.Measurements.DeleteMeasurement(Item.MeasurementId!.Value);
                CloseEditOrCreateMode.Invoke(SelectedMeasurement, false);
            }
            return result;
        }
        public async Task RefreshMeasurementPointsAsync()
        {
            UpdateMeasurementPointsFromEngine();
            await InvokeAsync(StateHasChanged);
        }
        public async Task SavePropertiesAsync()
        {
            // These checks see the points already on Item, before they are refreshed from the
            // engine below.
            Param.RequireNotNull(Item, nameof(Item));
            Param.RequireNotNullOrEmpty(Item.MeasurementPoints!, nameof(Item.MeasurementPoints));
            // Both engine flags are cleared before the server call, so they stay cleared even if
            // that call throws.
            MeasurementEngine.IsInEditMode = false;
            MeasurementEngine.IsInCreateMode = false;
            UpdateMeasurementPointsFromEngine();
            // IsInCreateMode picks between creating a new record and saving the existing one.
            if (IsInCreateMode)
            {
                await CurrentProject!.Measurements.CreateMeasurement(Item);
            }
            else
            {
                await CurrentProject!.Measurements.SaveMeasurement(Item);
            }
            CloseEditOrCreateMode.Invoke(SelectedMeasurement, false);
            await Task.CompletedTask;
        }
        protected async Task SaveAsync()
        {
            // isSaving blocks a second save while one is running, such as from a repeated click;
            // finally clears it even when the save throws.
            if (isSaving)
            {
                return;
            }
            isSaving = true;
            try
            {
                // The handler rethrows, so when it runs the exception leaves this method and
                // OnMeasurementChanged is not raised.
                await ErrorService.WithErrorHandlingAsync(SavePropertiesAsync, ex =>
                {
                    throw ex;
                });
                await OnMeasurementChanged.InvokeAsync();
            }
            finally
            {
                isSaving = false;
            }
        }
        public async void UpdateSelectedMeasurementPositionAsync(Vector3D? position)
        {
            if (SelectedMeasurement != null && position != null)
            {
                if (SelectedMeasurement is global::WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.MeasurementPoint selectedPoint)
                {
                    // Points are moved in the flat image viewer for flat assets and in the
                    // spherical one otherwise; lines move only when they don't belong to an area,
                    // and other measurement kinds and null positions are ignored.
                    if (MeasurementEngine.Viewer.IsAssetFlat)
                    {
                        await selectedPoint.UpdatePosition(MeasurementEngine.Viewer.FlatImageViewer, position.Value);
                    }
                    else
                    {
                        await selectedPoint.UpdatePosition(MeasurementEngine.Viewer.SphericalImageViewer, position.Value);
                    }
                }
                else if (SelectedMeasurement is MeasurementLine selectedLine && selectedLine.ParentMeasurementArea == null)
                {
                    await selectedLine.UpdateSelectedPosition(position.Value);
                }
            }
        }
        public async void HideCrossHairAsync(bool selected)
        {
            // Selecting hides the scope viewport while the crosshair is active; deselecting shows
            // it again only when the point cloud scope is enabled and can be used.
            if (selected && MeasurementEngine.Viewer.PointCloudCrossHairManager.IsActive)
            {
                SelectionHelper.HideScopeViewport();
            }
            else if (!selected && MeasurementEngine.Viewer.PointCloudCrossHairManager.IsPointCloudScopeEnabled && SelectionHelper.CanPointCloudScopeBeUsed())
            {
                await SelectionHelper.ShowScopeViewport();
            }
            await Task.CompletedTask;
        }
        private void UpdateMeasurementPointsFromEngine()
        {
            // Copies the points from the engine object's transfer form; with no selected
            // measurement, the points become null.
            Item.MeasurementPoints = SelectedMeasurement?.AsDataTransferObject().MeasurementPoints!;
        }
        private async Task SearchForTagsOrTasks(DropDownListReadEventArgs args)
        {
            // Paging from the dropdown is overridden, so every search asks for the first 50
            // matches.
            args.Request.Page = 1;
            args.Request.PageSize = 50;
            args.Data = await SearchForTagsOrTasksAsync(args.Request.ToFilterParameters<Tag>());
        }
        private async Task<IEnumerable> SearchForTagsOrTasksAsync(PageSortFilterParameters parameters)
        {
            try
            {
                var eligibleTagListSearch = await CurrentProject!.Context.Tags.FindAll(parameters);
                if (Item.AssociatedTagId != null && !eligibleTagListSearch.Any(x => x.TagId == Item.AssociatedTagId)) // if currently linked not in eligible items add it back in
                {
                    eligibleTagListSearch.Add(new Tag(CurrentProject!.Context) { TagId = Item.AssociatedTagId!.Value, Name = Item.AssociatedTagName, TagDatasetId = Item.AssociatedTagDatasetId });
                }
                // Results are sorted by name and kept in currentTagResults as well as returned.
                return currentTagResults = eligibleTagListSearch.OrderBy(x => x.Name).ToList();
            }
            catch (Exception)
            {
                // Any lookup failure yields an empty list, so the dropdown shows no options
                // instead of an error.
                return Enumerable.Empty<Tag>();
            }
        }
    }
}
