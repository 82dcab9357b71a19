/*
 * Renders a tag's metadata as a list of read-only items and lets the user edit one item at a time
 * in place. OnParametersSetAsync loads the metadata when a different tag arrives. A mouse-up on an
 * item starts BeginEdit, which copies that item's value into a typed edit buffer and re-renders so
 * that item shows a Telerik editor bound to the buffer. BeginEdit then waits for the editor's
 * reference so it can focus it. Blur, Escape or the cancel button calls EndEdit. Enter or the
 * check button calls Save, which closes the editor, writes the buffer through CurrentProject.Tags
 * and reloads. A single-slot semaphore keeps BeginEdit and EndEdit from interleaving their changes
 * to the shared edit state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Components.TagMetadataViewer;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.Tags.Metadata;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;

public partial class TagMetadataDisplay : ComponentBase
{
    /// <summary>
    /// Initial count 1, so only one of BeginEdit or EndEdit changes IsEditing,
    /// EditingTagDatasetMetadataSchemaId and TelerikEditControl at a time.
    /// </summary>
    private readonly SemaphoreSlim editStateSemaphoreSlim = new(1);
    
    [Inject] 
    private ErrorService ErrorService { get; set; } = null!;
    
    [Inject] 
    public SecurityContext Security { get; set; } = null!;

    [Inject] 
    protected PromptDialogService PromptDialogService { get; set; } = null!;

    [Parameter, EditorRequired] public Tag CurrentTag { get; set; } = null!;
    [Parameter, EditorRequired] public TagDatasetSettings TagDatasetSettings { get; set; } = null!;
    
    // Can be null.
    public IList<TagMetadata>? Metadatum { get; set; }

    /// <summary>
    /// Refilled by every LoadMetadata call and null until the first load completes.
    /// </summary>
    public IList<TagDatasetMetadataSchema> Schemas { get; private set; } = null!;
    
    /// <summary>
    /// Save writes edited values through this project's Tags service.
    /// </summary>
    [CascadingParameter] public virtual Project CurrentProject { get; set; } = null!;

    /// <summary>
    /// A constant true, so the guard in BeginEdit never exits early and every read-only item gets
    /// the edit-hover class.
    /// </summary>
    public bool CanEdit => true;
    
    public bool IsEditing { get; set; }
    /// <summary>
    /// Set by Save before the write and cleared after the reload or by its error handler; while
    /// true the Loader is rendered.
    /// </summary>
    public bool IsSaving { get; set; }

    /// <summary>
    /// False while LoadMetadata is fetching; the Loader is shown above the content rather than
    /// replacing it.
    /// </summary>
    public bool IsLoaded { get; set; }

    /// <summary>
    /// Holds the schema id of the item in edit mode, or null. Render compares it with each item's
    /// schema id, and EditKeyDown uses it to find the item to save.
    /// </summary>
    public TagDatasetMetadataSchemaId? EditingTagDatasetMetadataSchemaId { get; set; }
    
    /// <summary>
    /// There is one typed buffer for each metadata kind. BeginEdit fills the buffer that matches
    /// the item, the editor updates it, and Save sends it. Buffers for other kinds keep old values,
    /// but each save reads only the buffer for its own type.
    /// </summary>
    public bool? BooleanEditValue { get; set; }
    public DateTime? DateTimeEditValue { get; set; }
    public double? DecimalEditValue { get; set; }
    public int? IntegerEditValue { get; set; }
    public List<TagDatasetMetadataSchemaListOptionId>? ListEditValues { get; set; }
    public string? StringEditValue { get; set; }
    
    /// <summary>
    /// Set by the component reference capture when the editor renders, polled by BeginEdit for
    /// focusing and cleared by EndEdit.
    /// </summary>
    public object? TelerikEditControl { get; set; }

    // Can be null.
    public ITagDatasetMetadataSchemaService? TagDatasetMetadataSchemaService { get; set; }
    
    [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;
    
    /// <summary>
    /// Last tag loaded, compared with CurrentTag using Tag's != operator so that re-renders with
    /// the same tag skip the reload.
    /// </summary>
    private Tag? lastTag;

    /// <summary>
    /// Sequence numbers are fixed per source position, and the loop reuses the same numbers on
    /// every pass, which the render-tree diff expects.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "metadatum mb-3");
        // If neither flag applies, no loader is emitted. Both conditions show the same Loader.
        if (IsSaving || !IsLoaded)
        {
            builder.OpenComponent<Loader>(3);
            builder.CloseComponent();
        }

        // A null list (before the first load) and an empty list both fall through to the
        // placeholder.
        if (Metadatum?.Any() == true)
        {
            foreach (var metadata in Metadatum)
            {
                // Only the item whose schema id matches the editing id gets an editor. Every other
                // item takes the read-only path below, and continue skips that path for the edited
                // item.
                if (IsEditing && metadata.TagDatasetMetadataSchemaId == EditingTagDatasetMetadataSchemaId)
                {
                    builder.OpenElement(4, "div");
                    builder.AddAttribute(5, "class", "tag-metadata-item mb-3");
                    // The handler sits on the wrapper, so Enter and Escape pressed inside any
                    // editor bubble up to EditKeyDown.
                    builder.AddAttribute(6, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, EditKeyDown));
                    builder.OpenElement(8, "label");
                    builder.AddAttribute(9, "class", "form-label");
                    builder.AddContent(11, metadata.Name);
                    builder.CloseElement();

                    // The editor is chosen by the runtime metadata type. A type not matched here
                    // renders only the label and the two buttons.
                    if (metadata is StringTagMetadata stringTagMetadata)
                    {
                        if (stringTagMetadata.IsMultiLineString)
                        {
                            builder.OpenComponent<TelerikTextArea>(12);
                            builder.AddComponentParameter(13, "Class", "d-block");
                            // A zero debounce pushes every keystroke into StringEditValue at once,
                            // so a save triggered by Enter sees the latest text.
                            builder.AddComponentParameter(14, "DebounceDelay", 0);
                            // Leaving the editor ends edit mode. This is also why the buttons
                            // below act on mouse-down rather than click.
                            builder.AddComponentParameter(15, "OnBlur", EventCallback.Factory.Create(this, EndEdit));
                            builder.AddComponentParameter(16, "Width", "420px;");
                            builder.AddComponentParameter(17, "Value", StringEditValue);
                            builder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => StringEditValue = value));
                            // Value, ValueChanged and ValueExpression together are the triple a
                            // two-way binding would generate.
                            builder.AddComponentParameter(19, "ValueExpression", (Expression<Func<string?>>)(() => StringEditValue));
                            // Fills TelerikEditControl after render; BeginEdit waits for this
                            // before focusing.
                            builder.AddComponentReferenceCapture(20, control => TelerikEditControl = control);
                            builder.CloseComponent();
                        }
                        else
                        {
                            builder.OpenComponent<TelerikTextBox>(21);
                            builder.AddComponentParameter(22, "Class", "d-block mb-1");
                            builder.AddComponentParameter(23, "DebounceDelay", 0);
                            builder.AddComponentParameter(24, "OnBlur", EventCallback.Factory.Create(this, EndEdit));
                            builder.AddComponentParameter(25, "Width", "420px;");
                            builder.AddComponentParameter(26, "Value", StringEditValue);
                            builder.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => StringEditValue = value));
                            builder.AddComponentParameter(28, "ValueExpression", (Expression<Func<string?>>)(() => StringEditValue));
                            builder.AddComponentReferenceCapture(29, control => TelerikEditControl = control);
                            builder.CloseComponent();
                        }
                    }
                    else if (metadata is IntegerTagMetadata)
                    {
                        builder.OpenComponent<TelerikNumericTextBox<int?>>(30);
                        builder.AddComponentParameter(31, "Arrows", false);
                        builder.AddComponentParameter(32, "DebounceDelay", 0);
                        builder.AddComponentParameter(33, "OnBlur", EventCallback.Factory.Create(this, EndEdit));
                        // Zero decimals keeps the input to whole numbers for the int? buffer.
                        builder.AddComponentParameter(34, "Decimals", 0);
                        builder.AddComponentParameter(35, "Value", IntegerEditValue);
                        builder.AddComponentParameter(36, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => IntegerEditValue = value));
                        builder.AddComponentParameter(37, "ValueExpression", (Expression<Func<int?>>)(() => IntegerEditValue));
                        builder.AddComponentReferenceCapture(38, control => TelerikEditControl = control);
                        builder.CloseComponent();
                    }
                    else if (metadata is DecimalTagMetadata)
                    {
                        builder.OpenComponent<TelerikNumericTextBox<double?>>(39);
                        builder.AddComponentParameter(40, "Arrows", false);
                        builder.AddComponentParameter(41, "DebounceDelay", 0);
                        builder.AddComponentParameter(42, "OnBlur", EventCallback.Factory.Create(this, EndEdit));
                        // Allows up to three fractional digits for the double? buffer.
                        builder.AddComponentParameter(43, "Decimals", 3);
                        builder.AddComponentParameter(44, "Value", DecimalEditValue);
                        builder.AddComponentParameter(45, "ValueChanged", EventCallback.Factory.Create<double?>(this, value => DecimalEditValue = value));
                        builder.AddComponentParameter(46, "ValueExpression", (Expression<Func<double?>>)(() => DecimalEditValue));
                        builder.AddComponentReferenceCapture(47, control => TelerikEditControl = control);
                        builder.CloseComponent();
                    }
                    else if (metadata is DateTimeTagMetadata)
                    {
                        builder.OpenComponent<TelerikDateTimePicker<DateTime?>>(48);
                        builder.AddComponentParameter(49, "DebounceDelay", 0);
                        builder.AddComponentParameter(50, "OnBlur", EventCallback.Factory.Create(this, EndEdit));
                        // Shows and parses values as year/month/day and 24-hour time.
                        builder.AddComponentParameter(51, "Format", "yyyy/MM/dd HH:mm");
                        builder.AddComponentParameter(52, "Value", DateTimeEditValue);
                        builder.AddComponentParameter(53, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => DateTimeEditValue = value));
                        builder.AddComponentParameter(54, "ValueExpression", (Expression<Func<DateTime?>>)(() => DateTimeEditValue));
                        builder.AddComponentReferenceCapture(55, control => TelerikEditControl = control);
                        builder.CloseComponent();
                    }
                    else if (metadata is BooleanTagMetadata)
                    {
                        builder.OpenComponent<TelerikSwitch<bool?>>(56);
                        builder.AddComponentParameter(57, "Class", "toggle");
                        builder.AddComponentParameter(58, "OnBlur", EventCallback.Factory.Create(this, EndEdit));
                        builder.AddComponentParameter(59, "Value", BooleanEditValue);
                        builder.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<bool?>(this, value => BooleanEditValue = value));
                        builder.AddComponentParameter(61, "ValueExpression", (Expression<Func<bool?>>)(() => BooleanEditValue));
                        builder.AddComponentReferenceCapture(62, control => TelerikEditControl = control);
                        builder.CloseComponent();
                    }
                    else if (metadata is ListTagMetadata listTagMetadata)
                    {
                        // Options come from GetListOptions. ValueField and TextField name option
                        // properties as strings, so renaming those properties breaks the binding
                        // without a compile error. No reference capture is added here, so
                        // TelerikEditControl is not set by this editor.
                        builder.OpenComponent<TelerikMultiSelect<TagDatasetMetadataSchemaListOption, TagDatasetMetadataSchemaListOptionId>>(63);
                        builder.AddComponentParameter(64, "Id", "list-Options");
                        builder.AddComponentParameter(65, "AutoClose", true);
                        builder.AddComponentParameter(66, "OnBlur", EventCallback.Factory.Create(this, EndEdit));
                        builder.AddComponentParameter(67, "Data", GetListOptions(listTagMetadata));
                        builder.AddComponentParameter(68, "ValueField", "TagDatasetMetadataSchemaListOptionId");
                        builder.AddComponentParameter(69, "TextField", "Name");
                        builder.AddComponentParameter(70, "Value", ListEditValues);
                        builder.AddComponentParameter(71, "ValueChanged", EventCallback.Factory.Create<List<TagDatasetMetadataSchemaListOptionId>>(this, value => ListEditValues = value));
                        builder.AddComponentParameter(72, "ValueExpression", (Expression<Func<List<TagDatasetMetadataSchemaListOptionId>?>>)(() => ListEditValues));
                        builder.CloseComponent();
                    }

                    builder.OpenElement(73, "div");
                    builder.AddAttribute(74, "class", "btn-toolbar");
                    builder.OpenElement(76, "button");
                    builder.AddAttribute(77, "class", "btn btn-secondary btn-xs me-2");
                    // Mouse-down fires before the editor's blur, so the button's action is
                    // dispatched before OnBlur's EndEdit. The two EndEdit calls then run one after
                    // the other through the semaphore.
                    builder.AddAttribute(78, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, EndEdit));
                    // An inline script attribute that stops this click's mouse-up from bubbling to
                    // enclosing elements.
                    builder.AddAttribute(79, "onmouseup", "event.stopPropagation();");
                    builder.AddMarkupContent(81, "<i class=\"fa-solid fa-xmark\"></i>");
                    builder.CloseElement();
                    builder.AddMarkupContent(82, "\n");
                    builder.OpenElement(83, "button");
                    builder.AddAttribute(84, "class", "btn btn-primary btn-xs");
                    // Save receives the item from this loop pass, so the right metadata is written
                    // even though the handler runs later.
                    builder.AddAttribute(85, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, () => Save(metadata)));
                    builder.AddAttribute(86, "onmouseup", "event.stopPropagation();");
                    builder.AddMarkupContent(88, "<i class=\"fa-solid fa-check\"></i>");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    continue;
                }

                builder.OpenElement(89, "div");
                // The edit-hover class is added whenever CanEdit is true.
                builder.AddAttribute(90, "class", "tag-metadata-item mb-3 " + (CanEdit ? "edit-hover" : string.Empty));
                // Mouse-up rather than click; the edit buttons' mouse-up propagation stop is
                // paired with this.
                builder.AddAttribute(91, "onmouseup", EventCallback.Factory.Create<MouseEventArgs>(this, () => BeginEdit(metadata)));
                builder.OpenElement(93, "label");
                builder.AddAttribute(94, "class", "form-label");
                builder.AddContent(96, metadata.Name);
                builder.CloseElement();
                builder.AddMarkupContent(97, "\n");
                builder.OpenElement(98, "div");
                builder.AddAttribute(99, "class", "tag-metadata-value");

                // The empty check comes first. An empty URL string or a list with no display value
                // therefore shows the NotSet watermark instead of a link or an empty list.
                var displayValue = TagMetadataExtensions.GetDisplayValue(metadata);
                var stringMetadata = metadata as StringTagMetadata;
                if (string.IsNullOrEmpty(displayValue))
                {
                    builder.OpenElement(101, "span");
                    builder.AddAttribute(102, "class", "unset-watermark");
                    builder.AddContent(104, Loc["NotSet"].Value);
                    builder.CloseElement();
                }
                else if (stringMetadata?.IsUrl == true)
                {
                    builder.OpenComponent<LinkDisplay>(105);
                    builder.AddComponentParameter(106, "Url", displayValue);
                    builder.CloseComponent();
                }
                else if (metadata is ListTagMetadata listMetadata)
                {
                    builder.OpenElement(107, "ul");
                    builder.AddAttribute(108, "class", "list-options");
                    // The list items come from GetListDisplayNames, not from displayValue, which
                    // only decides whether the list is shown at all.
                    foreach (var name in GetListDisplayNames(listMetadata))
                    {
                        builder.OpenElement(110, "li");
                        builder.AddContent(112, name);
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                else
                {
                    builder.AddContent(113, displayValue);
                }

                builder.CloseElement();
                builder.CloseElement();
            }
        }
        else
        {
            // Shown whenever there is no metadata to list, including before the first load
            // finishes.
            builder.OpenComponent<DataPlaceholder>(114);
            builder.AddComponentParameter(115, "Icon", "fa-list");
            builder.AddComponentParameter(116, "Text", Loc["DatasetHasNoMetadata"].Value);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
    
    /// <summary>
    /// Only a change of tag triggers a reload; other parameter updates leave the loaded data alone.
    /// lastTag is updated before the load, so a load that throws is not retried for the same tag.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        if (this.lastTag != CurrentTag)
        {
            lastTag = CurrentTag;
            await LoadMetadata();
        }
    }

    /// <summary>
    /// The two fetches run one after the other. If either throws, IsLoaded stays false and the
    /// Loader stays on screen.
    /// </summary>
    private async Task LoadMetadata()
    {
        IsLoaded = false;
        
        var metadata = await CurrentTag.GetMetadata();
        Metadatum = metadata.ToList();
    
        var schemas = await CurrentTag.GetTagDatasetMetadataSchemas();
        Schemas = schemas.ToList();

        IsLoaded = true;
    }

    /// <summary>
    /// Runs from an item's mouse-up. It sets the edit state, renders the editor, waits up to about
    /// a second for its reference and then tries to focus it.
    /// </summary>
    private async Task BeginEdit(TagMetadata tagMetadata)
    {
        if (!CanEdit)
        {
            return;
        }
        
        // Consider clicking another item while editing. The blur's EndEdit holds the semaphore
        // through its delay. This wait lets that EndEdit finish clearing state before the new
        // item's state is set, instead of wiping it afterwards.
        await editStateSemaphoreSlim.WaitAsync();
        try
        {
            // Copies the stored value into the buffer for its type. The list is copied with
            // ToList, so edits do not change the metadata's own list, and null ListValues gives a
            // null buffer. An unsupported type throws before any edit state changes, and the
            // finally block still releases the semaphore.
            switch (tagMetadata)
            {
                case BooleanTagMetadata booleanTagMetadata: 
                    BooleanEditValue = booleanTagMetadata.BoolValue;
                    break;
                case DateTimeTagMetadata dateTimeTagMetadata: 
                    DateTimeEditValue = dateTimeTagMetadata.DateTimeValue;
                    break;
                case DecimalTagMetadata decimalTagMetadata:
                    DecimalEditValue = decimalTagMetadata.DecimalValue;
                    break;
                case IntegerTagMetadata integerTagMetadata: 
                    IntegerEditValue = integerTagMetadata.IntegerValue;
                    break;
                case StringTagMetadata stringTagMetadata: 
                    StringEditValue = stringTagMetadata.StringValue;
                    break;
                case ListTagMetadata listTagMetadata: 
                    ListEditValues = listTagMetadata.ListValues?.ToList();   
                    break;
                default:
                    throw new NotSupportedException(tagMetadata.GetType().ToString());
            }
            
            IsEditing = true;
            EditingTagDatasetMetadataSchemaId = tagMetadata.TagDatasetMetadataSchemaId;

            // This render creates the editor for the item; its reference capture then sets
            // TelerikEditControl.
            await InvokeAsync(StateHasChanged);
            
            // Try to focus the control.
            for (int attempt = 0; attempt < 10; attempt++)
            {
                // Checked before each 100 ms delay, at most ten times. If the reference appears
                // after two delays, focusing starts after about 200 ms; if it never appears, the
                // loop gives up after about one second.
                if (TelerikEditControl is not null)
                {
                    break;
                }
                await Task.Delay(100);
            }
            
            try
            {
                // The cast follows the same type-to-editor mapping that BuildRenderTree uses.
                // Focusing is best effort: any exception is swallowed and edit mode stays active.
                if (TelerikEditControl is not null)
                {
                    if (tagMetadata is BooleanTagMetadata)
                    {
                        await ((TelerikSwitch<bool?>) TelerikEditControl).FocusAsync();
                    }
                    else if (tagMetadata is DateTimeTagMetadata)
                    {
                        await ((TelerikDateTimePicker<DateTime?>) TelerikEditControl).FocusAsync();
                    }
                    else if (tagMetadata is DecimalTagMetadata)
                    {
                        await ((TelerikNumericTextBox<double?>) TelerikEditControl).FocusAsync();
                    }
                    else if (tagMetadata is IntegerTagMetadata)
                    {
                        await ((TelerikNumericTextBox<int?>) TelerikEditControl).FocusAsync();
                    }
                    else if (tagMetadata is StringTagMetadata stringTagMetadata)
                    {
                        if (stringTagMetadata.IsMultiLineString)
                        {
                            await ((TelerikTextArea) TelerikEditControl).FocusAsync();    
                        }
                        else
                        {
                            await ((TelerikTextBox) TelerikEditControl).FocusAsync();
                        }
                    }
                    else if (tagMetadata is ListTagMetadata)
                    {
                        await ((TelerikMultiSelect<TagDatasetMetadataSchemaListOption, TagDatasetMetadataSchemaListOptionId>) TelerikEditControl).FocusAsync();
                    }
                }
            }
            catch (Exception)
            {
                // Ignore.
            }
        }
        finally
        { 
            // Released on every path, including the NotSupportedException thrown for unknown
            // types.
            editStateSemaphoreSlim.Release();
        }
    }

    /// <summary>
    /// Clears edit mode only. The buffers keep their values, which Save relies on because it calls
    /// this method before writing. No explicit StateHasChanged is needed because the handler is an
    /// EventCallback on this component, which re-renders after the callback completes.
    /// </summary>
    private async Task EndEdit()
    {
        await editStateSemaphoreSlim.WaitAsync();
        try
        {
            // The lock is held during this delay, so a BeginEdit that arrives meanwhile waits
            // until the clearing below has run.
            await Task.Delay(300);
            IsEditing = false;
            EditingTagDatasetMetadataSchemaId = null;
            // Clearing the reference makes the next BeginEdit wait for the new editor's capture
            // instead of finding the old control.
            TelerikEditControl = null;   
        }
        finally
        {
            editStateSemaphoreSlim.Release();
        }
    }

    /// <summary>
    /// Enter saves the item being edited and Escape cancels; every other key is ignored.
    /// </summary>
    private async Task EditKeyDown(KeyboardEventArgs eventArgs)
    {
        if (eventArgs.Key == "Enter")
        {
            if (EditingTagDatasetMetadataSchemaId is not null)
            {
                // Metadatum is non-null here because the editor is only rendered from it. Single
                // throws if no item, or more than one item, shares the editing schema id.
                var metadata = Metadatum!.Single(x => x.TagDatasetMetadataSchemaId == EditingTagDatasetMetadataSchemaId);
                await Save(metadata);
            }
        }
        else if (eventArgs.Key == "Escape")
        {
            await EndEdit();
        }
    }

    /// <summary>
    /// Shows the Loader and closes the editor first, then writes the buffer for the item's type and
    /// reloads. A type not listed in the switch skips the write but still reloads.
    /// </summary>
    private async Task Save(TagMetadata metadata)
    {
        IsSaving = true;
        await EndEdit();
        
        // The second lambda given to WithErrorHandlingAsync resets IsSaving so the Loader does not
        // stay on after a failure.
        await ErrorService.WithErrorHandlingAsync(async () =>
        {
            switch (metadata)
            {
                case StringTagMetadata:
                    // TagId is dereferenced with !, so the metadata must already belong to a tag.
                    await CurrentProject.Tags.SetStringMetadata(metadata.TagId!.Value, metadata.TagDatasetMetadataSchemaId, metadata.TagMetadataId, StringEditValue);
                    break;
                case BooleanTagMetadata:
                    await CurrentProject.Tags.SetBooleanMetadata(metadata.TagId!.Value, metadata.TagDatasetMetadataSchemaId, metadata.TagMetadataId, BooleanEditValue);
                    break;
                case DateTimeTagMetadata:
                    await CurrentProject.Tags.SetDateTimeMetadata(metadata.TagId!.Value, metadata.TagDatasetMetadataSchemaId, metadata.TagMetadataId, DateTimeEditValue);
                    break;
                case DecimalTagMetadata:
                    await CurrentProject.Tags.SetDecimalMetadata(metadata.TagId!.Value, metadata.TagDatasetMetadataSchemaId, metadata.TagMetadataId, DecimalEditValue);
                    break;
                case IntegerTagMetadata:
                    await CurrentProject.Tags.SetIntegerMetadata(metadata.TagId!.Value, metadata.TagDatasetMetadataSchemaId, metadata.TagMetadataId, IntegerEditValue);
                    break;
                case ListTagMetadata:
                    // The null-forgiving operator passes the list buffer as is, even when
                    // BeginEdit copied it from null ListValues.
                    await CurrentProject.Tags.SetListMetadata(metadata.TagId!.Value, metadata.TagDatasetMetadataSchemaId, metadata.TagMetadataId, ListEditValues!);
                    break;
            }
            // Reloading replaces Metadatum with the stored values, so the display reflects what
            // was saved rather than the buffers.
            await LoadMetadata();
            IsSaving = false;
        }, _ => IsSaving = false);
    }
    
    /// <summary>
    /// Pairs a display text with a three-state value: true, false or null.
    /// </summary>
    public class BooleanTagMetadataOption
    {
        public string Text { get; set; } = null!;
        public bool? Value { get; set; }
    }
}
