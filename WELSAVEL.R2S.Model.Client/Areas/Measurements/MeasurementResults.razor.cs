/*
 * Renders the measurements in view as a counted list of chips, or a placeholder with a search icon
 * when there are none. Each chip gets callbacks bound to this component. A position click
 * navigates to the measurement and only then raises OnOpenInEdit with its id. Navigation goes
 * through the parent asset or the project's point cloud, depending on the measurement and the view
 * mode.
 */
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Assets;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Components.Chips;
using WELSAVEL.R2S.Model.Client.Components.Measurements;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.R2SViewer.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ModelClientStrings = WELSAVEL.R2S.Model.Client.Localisation.ModelClientStrings;

namespace WELSAVEL.R2S.Model.Client.Areas.Measurements
{
    public partial class MeasurementResults : ComponentBase, IDisposable
    {
        /// <summary>
        /// Readonly, so it can only be assigned during construction.
        /// </summary>
        private readonly DebounceService debounceService;

        [Inject]
        protected MeasurementService MeasurementService { get; set; } = null!;

        [Inject]
        public virtual NavigationManager NavigationManager { get; set; } = null!;

        [Parameter, EditorRequired]
        public ThreeViewer Viewer { get; set; } = null!;

        /// <summary>
        /// May still be null at render time; BuildRenderTree treats null like an empty list.
        /// </summary>
        [Parameter, EditorRequired]
        public IList<Measurement> Measurements { get; set; } = null!;

        [Parameter, EditorRequired]
        public DisplayMeasurementUnit DisplayMeasurementUnit { get; set; }

        [Parameter]
        public EventCallback<MeasurementId> OnOpenInEdit { get; set; }

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;

        /// <summary>
        /// The sequence numbers are fixed literals, as Blazor's diffing expects. Every chip in the
        /// loop reuses sequences 12 to 17, and without a key, chips are matched by position when
        /// the list changes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // A null or empty list takes the placeholder branch.
            if (Measurements != null && Measurements.Count > 0)
            {
                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "class", "form-label");
                builder.OpenElement(3, "label");
                builder.AddAttribute(4, "for", "selected-icon");
                builder.AddAttribute(5, "class", "form-label");
                builder.AddContent(6, ModelClientStrings.MeasurementsInView);
                builder.CloseElement();
                builder.OpenElement(7, "span");
                builder.AddAttribute(8, "class", "badge result-count-badge rounded-pill bg-secondary ms-3");
                // For example, three measurements give a badge showing 3 followed by three chips.
                builder.AddContent(9, Measurements.Count);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "measurements");
                foreach (Measurement measurement in Measurements)
                {
                    builder.OpenComponent<MeasurementChip>(12);
                    // Passing this as the receiver makes the component re-render after each
                    // handler runs.
                    builder.AddComponentParameter(13, "OnSelect", EventCallback.Factory.Create<Measurement>(this, OnMeasurementSelected));
                    builder.AddComponentParameter(14, "OnPositionClick", EventCallback.Factory.Create<Measurement>(this, OnPositionClicked));
                    builder.AddComponentParameter(15, "Measurement", measurement);
                    // Every chip shares the viewer's one measurement engine and the same display
                    // unit.
                    builder.AddComponentParameter(16, "MeasurementEngine", Viewer.ViewerMeasurementEngine);
                    builder.AddComponentParameter(17, "DisplayMeasurementUnit", DisplayMeasurementUnit);
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }
            else
            {
                builder.OpenComponent<DataPlaceholder>(18);
                builder.AddComponentParameter(19, "Icon", "fa-magnifying-glass");
                // The cast uses LocalizedString's implicit conversion to its value text.
                builder.AddComponentParameter(20, "Text", (string)Loc["NoMeasurementsVisible"]);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        private async Task GoToMeasurement(Measurement measurement)
        {
            // Asset-based navigation needs both a parent asset and a view outside point cloud
            // mode. Otherwise the point cloud route is used with the project's URL slug, for
            // example for a measurement with no parent asset, or any measurement while in point
            // cloud mode.
            if (measurement.ParentAssetId != null && Viewer.View.IsPointCloudMode == false)
            {
                Asset asset = await Viewer.Project.Assets.GetById(measurement.ParentAssetId.Value);
                await asset.NavigateToAssetLookingAtMeasurement(measurement, Viewer.View.ViewMode, NavigationManager);
            }
            else
            {
                await AssetPositionHelper.NavigateToPointCloudLookingAtMeasurement(Viewer.Project.UrlSlug, measurement, Viewer.View.ViewMode, NavigationManager);
            }
        }

        private async Task OnPositionClicked(Measurement measurement)
        {
            await GoToMeasurement(measurement);
            // Runs after navigation completes. A measurement without an id makes Value throw
            // InvalidOperationException here.
            await OnOpenInEdit.InvokeAsync(measurement.MeasurementId!.Value);
        }

    }
}
