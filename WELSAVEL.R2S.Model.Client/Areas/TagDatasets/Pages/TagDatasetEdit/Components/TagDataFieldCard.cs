/*
 * Manages the editable list of options shown on a tag dataset metadata schema card. Pending,
 * update and delete commands from a Telerik list view act on EditableListOptions. A name is
 * accepted only if it is non-empty, at most 50 characters long and not used by another option. An
 * accepted new option gets a number from a running counter, is marked not in use, and the list is
 * then re-sorted. Deleting an option that is flagged in use first asks for confirmation through
 * the injected dialog service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Tags;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit.Components;

public partial class TagDataFieldCard : ComponentBase
{
    private TagDatasetMetadataSchemaDto previousSchema;

    public bool IsInEditMode { get; set; }
    /// <summary>
    /// Yields a lowercase string rather than a bool, and editing turns dragging off, so
    /// IsInEditMode true gives "false".
    /// </summary>
    public string IsDraggable => this.IsInEditMode ? "false" : "true";

    [Inject] public PromptDialogService Dialog { get; set; }

    [Parameter]
    [MustBeValid]
    [EditorRequired]
    public TagDatasetMetadataSchemaDto Schema { get; set; }

    [Parameter]
    [EditorRequired]
    public bool IsEditable { get; set; }
    public IEnumerable<string> AvailableMetadataTypes { get; }

    public string SelectedMetadataType { get; set; }

    [Parameter]
    [EditorRequired]
    public Action<TagDatasetMetadataSchemaDto> OnSaveSchema { get; set; }

    [Parameter]
    [EditorRequired]
    public Action OnCancel { get; set; }

    [Parameter]
    [EditorRequired]
    public Action<TagDatasetMetadataSchemaDto> OnDeleteSchema { get; set; }

    [CascadingParameter]
    public TagDatasetMetadataSchemaDtoContainer Container { get; set; }

    [Parameter]
    [EditorRequired]
    public string Id { get; set; }

    public bool CanDelete { get; }

#nullable restore

    [CascadingParameter]
    public Notification NotificationReference { get; set; }

    private Telerik.Blazor.Components.TelerikListView<TagDatasetMetadataSchemaListOption>? optionListViewControl { get; set; }
    public ObservableCollection<TagDatasetMetadataSchemaListOption>? EditableListOptions { get; set; }

    [Inject] private Microsoft.Extensions.Localization.IStringLocalizer<Localisation.ModelClientStrings> Loc { get; set; }

    private async void OnPendingOptionCommand(ListViewCommandEventArgs args)
    {
        var option = args.Item as TagDatasetMetadataSchemaListOption;

        // The duplicate check, which can show an error dialog, runs only after the empty and
        // 50-character checks pass; empty or overlong names are dropped without any message.
        if (!string.IsNullOrEmpty(option.Name) && option.Name.Length <= 50 && !await IsOptionNameAlreadyInUse(option))
        {
            // The counter gives each added option a distinct number: if it holds 3, this option
            // gets 3 and the next one gets 4.
            option.NewOptionId = this.newListOptionNumber;
            option.IsInUse = false;
            this.newListOptionNumber++;
            this.EditableListOptions.Add(option);
            this.SortOptions();
        }
    }

    private async void OnDeleteOptionCommand(ListViewCommandEventArgs args)
    {
        var option = args.Item as TagDatasetMetadataSchemaListOption;

        if (option.IsInUse == true)
        {
            // Only options flagged in use need confirmation, and declining the warning leaves the
            // list unchanged.
            bool deleteOptionResult = await this.Dialog.ShowWarningMessageBoxAsync(Model.Client.Localisation.ModelClientStrings.OptionUsedOnMetadataTitle, Model.Client.Localisation.ModelClientStrings.OptionUsedOnMetadataMessage,
                Model.Client.Localisation.ModelClientStrings.Delete, DialogButtonClass.Primary);
            if (!deleteOptionResult) return;
        }

        // The option is located again through FindOption, so removal acts on the matching entry in
        // EditableListOptions; if nothing matches, nothing is removed.
        TagDatasetMetadataSchemaListOption? optionFound = this.FindOption(option);
        if (optionFound is not null)
        {
            this.EditableListOptions.Remove(optionFound);
            // A re-render is requested explicitly because, after the dialog has been awaited, the
            // removal happens outside the list view event that started this handler.
            this.StateHasChanged();
        }
    }

    private async Task<bool> IsOptionNameAlreadyInUse(TagDatasetMetadataSchemaListOption option)
    {
        // Comparing by reference skips the option itself, so renaming an option never clashes with
        // its own name; the name match is exact and case-sensitive.
        if (this.EditableListOptions.Any(o => o != option && o.Name == option.Name))
        {
            await this.Dialog.ShowErrorMessageBoxAsync(Model.Client.Localisation.ModelClientStrings.OptionNameInUseTitle, Model.Client.Localisation.ModelClientStrings.OptionNameInUseMessage);
            return true;
        }

        return false;
    }

    private async void OnUpdateOptionCommand(ListViewCommandEventArgs args)
    {
        var option = args.Item as TagDatasetMetadataSchemaListOption;
        // Uniqueness is checked before length here, the reverse of the pending path, so a
        // duplicate name shows the error dialog even when it is also too long.
        if (!await IsOptionNameAlreadyInUse(option))
        {
            if (!string.IsNullOrEmpty(option.Name) && option.Name.Length <= 50)
            {
                TagDatasetMetadataSchemaListOption? optionFound = this.FindOption(option);
                if (optionFound is not null)
                {
                    // Only the name is copied onto the stored entry, and the list is re-sorted
                    // even when no entry matched.
                    optionFound.Name = option.Name;
                }

                this.SortOptions();
            }
        }
    }

    /// <summary>
    /// Starts at zero and only increases; deleting options never lowers it, so numbers are not
    /// reused.
    /// </summary>
    private int newListOptionNumber;
}
