/*
 * Code-behind for a component that takes two optional 3D positions as parameters and the current
 * project as a cascading value, with a localizer injected for display text.
 */
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Components.Measurements
{
    public partial class PositionsDistanceDisplay
    {

        [Parameter]
        public Vector3D? FirstPosition { get; set; }

        [Parameter]
        public Vector3D? SecondPosition { get; set; }

        [CascadingParameter]
        public Project CurrentProject { get; set; }        

        [Inject]
        IStringLocalizer<ModelClientStrings> Loc { get; set; }

        /// <summary>
        /// The order of the arguments matters: Difference(5, 3) is -2, so the sign shows the
        /// direction from the first value to the second.
        /// </summary>
        double Difference(double v1, double v2)
        {
            return v2 - v1;
        }
    }
}
