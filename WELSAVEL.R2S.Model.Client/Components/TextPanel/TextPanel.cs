using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Model.Client.Localisation;

namespace WELSAVEL.R2S.Model.Client.Components.TextPanel
{
    /// <summary>
    /// A component for rendering a generic text panel.
    /// </summary>
    public partial class TextPanel : ComponentBase
    {
        /// <summary>
        /// Local state starts empty, Info-styled and hidden, so none of it is null before values
        /// are assigned.
        /// </summary>
        private string _title = string.Empty;
        private string _message = string.Empty;
        private TextPanelType _type = TextPanelType.Info;
        private bool _isVisible = false;

        /// <summary>
        /// Blazor's dependency injection sets this after construction and before lifecycle methods
        /// run; null! only silences the nullable warning until then.
        /// </summary>
        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;

        /// <summary>
        /// Gets or sets the title to be displayed at the top of the panel.
        /// </summary>
        [Parameter]
        public string Title { get; set; } = null!;

        /// <summary>
        /// Gets or sets the message to be displayed.
        /// </summary>
        [Parameter]
        public string Message { get; set; } = null!;

        /// <summary>
        /// Gets or sets the message type that determines the message style.
        /// </summary>
        [Parameter]
        public TextPanelType Type { get; set; } = TextPanelType.Info;

        /// <summary>
        /// Gets or sets whether the text panel is visible.
        /// </summary>
        public bool IsVisible { get; set; } = false;
    }
}
