/*
 * Holds the state behind a deletion confirmation dialog. The caller supplies the title, text,
 * deleting text and visibility, and the component keeps a name the user enters alongside a
 * required name. Error and prompt services are injected. HasErrors folds the error service's error
 * collections into one flag, and the delete button's disabled state is exposed read-only from a
 * private field.
 */
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using System;
using System.Formats.Asn1;

using static WELSAVEL.R2S.Model.Client.Localisation.ModelClientStrings;

namespace WELSAVEL.R2S.Model.Client.Components {
    public partial class ConfirmDeletionDialog {
        [Parameter]
        public string Title { get; set; } = "";
        /// <summary>
        /// Gets or sets the inner text.
        /// </summary>
        [Parameter]
        public string Text { get; set; } = "";
        public string FormattedText { get; } = "";
        [Parameter]
        public bool IsVisible { get; set; } = false;
        /// <summary>
        /// Gets or sets the inner Deleting text.
        /// </summary>
        [Parameter]
        public string DeletingText { get; set; } = "";
        public string EnteredName { get; set; } = "";
        public string RequiredName { get; set; }
        [Inject]
        protected ErrorService ErrorService { get; set; }

        [Inject]
        protected PromptDialogService PromptDialogService { get; set; }
        private bool showDialogUntilCompletion { get; set; }
        /// <summary>
        /// True when the error service was not injected or when any of its ASP.NET, client or HTTP
        /// error collections has at least one entry; for example, one HTTP error and none elsewhere
        /// gives true.
        /// </summary>
        public bool HasErrors =>
            ErrorService == null
            || ErrorService.AspNetErrors.Count > 0
            || ErrorService.ClientErrors.Count > 0
            || ErrorService.HttpErrors.Count > 0;
        private Action onConfirmation;
        public bool IsDeleting { get; private set; }
        private bool isDisabled;
        public bool DeleteButtonDisabled => isDisabled;
        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }
    }

}
