/*
 * Blazor toolbar logic that switches the viewer's measurement engine between point-cloud, line and
 * area measuring and reflects that state as CSS highlight classes and localized tooltips. Each
 * click handler toggles its tab through SelectTab, which turns off the previously selected mode
 * before enabling the new one via SetTabSelection, records SelectedTab, and may put the engine
 * into create mode and raise OpenInCreateMode. After the first render the component listens to the
 * engine's MeasurementChanged event, deselecting the current tab when a measurement completes and
 * re-rendering on every change. TogglePointCloudCrossHairManager separately adds or removes the
 * crosshair viewport.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Localisation;

namespace WELSAVEL.R2S.Model.Client.Areas.Measurements
{
    public partial class MeasurementControl : ComponentBase, IDisposable
    {
        [Inject] IStringLocalizer<ModelClientStrings> Loc { get; set; }
        [Inject] public virtual PointCloudCrossHairManager PointCloudCrossHairManager { get; set; }
        [Parameter][EditorRequired] public virtual ThreeViewer Viewer { get; set; }
        [Parameter] public EventCallback<MeasurementType> OpenInCreateMode { get; set; }
        [Parameter] public EventCallback<MeasurementType> OpenInEditMode { get; set; }

        public bool IsLegacyProject => Viewer.Project.IsLegacyProject;

        /// <summary>
        /// Joining a single string returns it unchanged, so this yields "highlight" or an empty
        /// string; here it requires the engine to be in measurement mode while the viewer is not
        /// measuring.
        /// </summary>
        public string MeasurementHighlightClass => string.Join(" ", (Viewer.ViewerMeasurementEngine.IsInMeasurementMode &&!IsViewerMeasuring)? "highlight" : string.Empty);
        public string PointSelectionHighlightClass => string.Join(" ", PointCloudCrossHairManager.IsPointCloudScopeEnabled ? "highlight" : string.Empty);
        /// <summary>
        /// The same engine condition as MeasurementHighlightClass but with IsViewerMeasuring true.
        /// </summary>
        public string AreaMeasurementHightlightClass => string.Join(" ", (Viewer.ViewerMeasurementEngine.IsInMeasurementMode && IsViewerMeasuring) ? "highlight" : string.Empty);

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is true in Measurements mode whatever the
        /// engine state, or in point-cloud view only while the engine is in measurement mode.
        /// </summary>
        public virtual bool IsViewerMeasuring =>
            Viewer.Mode == ViewerMode.Measurements
            || Viewer.IsPointCloudViewMode && Viewer.ViewerMeasurementEngine.IsInMeasurementMode;
         
       
        public MeasurementType SelectedTab { get; set; }
        
        /// <summary>
        /// Non-empty only in measurement mode with single-line measuring, zero measurements so far
        /// and a non-legacy project.
        /// </summary>
        public string PointSelectionTooltipText => Viewer.ViewerMeasurementEngine.IsInMeasurementMode && !Viewer.ViewerMeasurementEngine.AreMultipleLineMeasurementsEnabled && Viewer.ViewerMeasurementEngine.TotalMeasurementCount == 0 && !Viewer.Project.IsLegacyProject
            ? IsLegacyProject ? Loc.GetString(ModelClientStrings.IsLegacyProjectCanUsePointCloudScope) : Loc.GetString(ModelClientStrings.CanUsePointCloudScope)
            : string.Empty;
        /// <summary>
        /// With multiple line measurements enabled one two-point prompt is shown; otherwise the
        /// prompt asks for the first point while NumberOfPointsSelected is 0 and for the last point
        /// after that.
        /// </summary>
        public string MeasurementTooltipText => Viewer.ViewerMeasurementEngine.IsInMeasurementMode &&
              Viewer.ViewerMeasurementEngine.IsInCreateMode
              ? (Viewer.ViewerMeasurementEngine.AreMultipleLineMeasurementsEnabled
                  ? Loc.GetString(ModelClientStrings.TwoPointsToMeasure)
                  : (Viewer.ViewerMeasurementEngine.NumberOfPointsSelected == 0 ? Loc.GetString(ModelClientStrings.FirstPointToMeasure) : Loc.GetString(ModelClientStrings.LastPointToMeasure)))
              : string.Empty;
        public string AreaMeasurementTooltipText => Viewer.ViewerMeasurementEngine.IsInMeasurementMode && Viewer.ViewerMeasurementEngine.IsInCreateMode ? Loc.GetString(ModelClientStrings.ThreePointsToMeasure) : string.Empty;


        #region Lifecycle

        /// <summary>
        /// A completed measurement calls SelectTab with false, which disables the current mode and
        /// resets SelectedTab to NONE, e.g. finishing a LINE measurement deselects the line tab.
        /// </summary>
        private async Task ViewerMeasurementEngine_MeasurementChanged(object? s, MeasurementChangedEventArgs e)
        {
            if (e.Trigger == MeasurementChangedTrigger.MeasurementCompleted)
                await SelectTab(SelectedTab, false);
            StateHasChanged();
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
            if (firstRender)
            {
                // Subscribing only on the first render keeps later renders from attaching the
                // handler again.
                Viewer.ViewerMeasurementEngine.MeasurementChanged += async (s, e) => await ViewerMeasurementEngine_MeasurementChanged(s, e);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Example: with LINE selected, enabling AREA first disables LINE, then enables AREA and
        /// stores AREA; disabling skips the first step and stores NONE.
        /// </summary>
        public async Task SelectTab(MeasurementType tab, bool toEnable, WELSAVEL.R2S.Model.Tags.Tag associatedTag = null)
        {
            if (toEnable && SelectedTab != MeasurementType.NONE)
                await SetTabSelection(SelectedTab, false);
            await SetTabSelection(tab, toEnable);
            SelectedTab = toEnable ? tab : MeasurementType.NONE;

            // This check reads only the engine's flags, so it also runs on disabling calls;
            // OpenInCreateMode is raised only when no tag is passed.
            if (!Viewer.ViewerMeasurementEngine.IsInEditMode && !Viewer.ViewerMeasurementEngine.IsInCreateMode)
            {
                Viewer.ViewerMeasurementEngine.IsInCreateMode = true;
                Viewer.ViewerMeasurementEngine.IsInEditMode = false;

                if (associatedTag == null)
                    await OpenInCreateMode.InvokeAsync(SelectedTab);
            }
            StateHasChanged();
        }
        /// <summary>
        /// NONE and any unlisted value fall to default and change nothing.
        /// </summary>
        public async Task SetTabSelection(MeasurementType tab, bool toEnable)
        {
            switch (tab)
            {
                case MeasurementType.POINT_CLOUD:
                    await Viewer.ViewerMeasurementEngine.ChangeMeasurementMode(toEnable, MeasurementType.POINT_CLOUD);
                    break;
                case MeasurementType.LINE:
                    await Viewer.ViewerMeasurementEngine.ChangeMeasurementMode(toEnable, MeasurementType.LINE);
                    break;
                case MeasurementType.AREA:
                    await Viewer.ViewerMeasurementEngine.ChangeMeasurementMode(toEnable, MeasurementType.AREA);
                    break;
                default:
                    break;
            }
        }
        public async Task PointSelectionClicked()
        {
            // Passing "not already selected" makes the button a toggle: clicking the active tab
            // sends false and turns it off.
            await SelectTab(MeasurementType.POINT_CLOUD, SelectedTab != MeasurementType.POINT_CLOUD);
        }
        public async Task MeasurementClicked()
        {
            await SelectTab(MeasurementType.LINE, SelectedTab != MeasurementType.LINE);
        }
        public async Task AreaMeasurementClicked()
        {
            await SelectTab(MeasurementType.AREA, SelectedTab != MeasurementType.AREA);
        }

        public async Task TogglePointCloudCrossHairManager(bool enabled)
        {
            // Nothing happens when the requested state already matches the current one.
            if (PointCloudCrossHairManager.IsPointCloudScopeEnabled != enabled)
            {
                PointCloudCrossHairManager.IsPointCloudScopeEnabled = enabled;

                //disable panel if needed
                if (!enabled  && PointCloudCrossHairManager.IsActive)
                {
                    // The viewport is created only when none is active, the viewer is measuring,
                    // the asset is spherical or absent (null counts as true) and the engine allows
                    // point measuring.
                    PointCloudCrossHairManager.RemovePointCloudCrossHairViewport(Viewer.ViewportManager);
                }
                else if(enabled && !PointCloudCrossHairManager.IsActive && IsViewerMeasuring && (Viewer.Asset?.IsSpherical ?? true) && Viewer.ViewerMeasurementEngine.CanPointMeasure)
                    await PointCloudCrossHairManager.SetupPointCloudCrossHairViewport(Viewer.View, Viewer.ViewportManager, Viewer.WindowInfo, Viewer.Scene);
            }
        }
        #endregion
    }
}
