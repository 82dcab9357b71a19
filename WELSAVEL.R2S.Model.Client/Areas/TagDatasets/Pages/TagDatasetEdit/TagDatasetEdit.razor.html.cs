/*
 * Builds the edit form's markup by hand with a RenderTreeBuilder. The form holds a validator, a
 * name text box, a description text area, a radio group of dataset types, an icon uploader, and
 * delete and save buttons. Each input reads its value from ViewModel.Dto and writes changes
 * straight back into it through a callback. Each input is disabled when ViewModel.CanEdit is
 * false. The fixed sequence numbers let Blazor's diff match each node to the same node on the next
 * render.
 */
using System.Linq.Expressions;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.Client.Validation;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;

#pragma warning disable 1591

public partial class TagDatasetEditPage
{
    private void RenderFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CodifyFormValidator>(0);
        builder.CloseComponent();

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "mb-3");
        builder.OpenElement(3, "label");
        builder.AddAttribute(4, "for", "tag-dataset-title");
        builder.AddAttribute(5, "class", "form-label");
        builder.AddContent(6, Loc["Name"].Value);
        builder.CloseElement();
        builder.OpenComponent<TelerikTextBox>(7);
        builder.AddComponentParameter(8, "Id", "tag-dataset-title");
        builder.AddComponentParameter(9, "Class", "d-block");
        builder.AddComponentParameter(10, "Enabled", ViewModel.CanEdit);
        builder.AddComponentParameter(11, "Value", ViewModel.Dto.Name);
        // Two-way binding: the text box raises ValueChanged on edit and the callback stores the
        // new text in Dto.Name.
        builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ViewModel.Dto.Name = value));
        // ValueExpression identifies Dto.Name as the bound field, so validation messages from the
        // edit context can be tied to this input.
        builder.AddComponentParameter(13, "ValueExpression", (Expression<Func<string>>)(() => ViewModel.Dto.Name));
        builder.CloseComponent();
        builder.OpenComponent<ValidationMessage<string>>(14);
        // Shows only the messages recorded for Dto.Name; it uses the same expression as the text
        // box's ValueExpression so both refer to the same field.
        builder.AddComponentParameter(15, "For", (Expression<Func<string>>)(() => ViewModel.Dto.Name));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "mb-3");
        builder.OpenElement(18, "label");
        builder.AddAttribute(19, "for", "tag-dataset-description");
        builder.AddAttribute(20, "class", "form-label");
        builder.AddContent(21, Loc["Description"].Value);
        builder.CloseElement();
        builder.OpenComponent<TelerikTextArea>(22);
        builder.AddComponentParameter(23, "Id", "tag-dataset-description");
        builder.AddComponentParameter(24, "Class", "d-block");
        builder.AddComponentParameter(25, "Width", "100%");
        builder.AddComponentParameter(26, "Enabled", ViewModel.CanEdit);
        builder.AddComponentParameter(27, "Value", ViewModel.Dto.Description);
        // The callback writes edits back into Dto.Description, the same way the name field does.
        builder.AddComponentParameter(28, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ViewModel.Dto.Description = value));
        builder.AddComponentParameter(29, "ValueExpression", (Expression<Func<string>>)(() => ViewModel.Dto.Description));
        builder.CloseComponent();
        builder.OpenComponent<ValidationMessage<string>>(30);
        builder.AddComponentParameter(31, "For", (Expression<Func<string>>)(() => ViewModel.Dto.Description));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "mb-3");
        builder.AddMarkupContent(34, "<label for=\"dataset-type\" class=\"form-label\">Type of Dataset</label>");
        builder.OpenElement(35, "span");
        builder.AddAttribute(36, "tabindex", "0");
        builder.AddAttribute(37, "title", Loc["DatasetTypeHelpToolTip"].Value);
        builder.AddMarkupContent(38, "<i class=\"fa fa-fw fa-light fa-info-circle\"></i>");
        builder.CloseElement();

        builder.OpenElement(39, "div");
        // Every iteration reuses sequence numbers 40 to 55 and sets no key, so the diff matches
        // radios to DatasetTypes entries by position. If the list has two types, the second radio
        // is compared with whatever was second on the last render.
        foreach (var datasetType in ViewModel.DatasetTypes)
        {
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "form-check-inline");
            builder.OpenElement(42, "input");
            builder.AddAttribute(43, "class", "form-check-input");
            // All radios share the name "DatasetType", so the browser lets only one of them be
            // selected at a time.
            builder.AddAttribute(44, "name", "DatasetType");
            builder.AddAttribute(45, "type", "radio");
            builder.AddAttribute(46, "autocomplete", "off");
            // The id and value both come from datasetType.Value, and the label's "for" below uses
            // the same value, so clicking the text selects its radio.
            builder.AddAttribute(47, "id", (object)datasetType.Value);
            builder.AddAttribute(48, "value", (object)datasetType.Value);
            builder.AddAttribute(49, "disabled", !ViewModel.CanEdit);
            // Checked is recomputed from Dto.DatasetType on each render, so the radio group shows
            // the model rather than keeping its own state.
            builder.AddAttribute(50, "checked", ViewModel.Dto.DatasetType == datasetType.Value);
            // foreach gives each iteration its own datasetType variable, so each radio's callback
            // stores its own type and not the last one in the list.
            builder.AddAttribute(51, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => ViewModel.Dto.DatasetType = datasetType.Value));
            builder.CloseElement();
            builder.OpenElement(52, "label");
            builder.AddAttribute(53, "class", "form-check-label");
            builder.AddAttribute(54, "for", (object)datasetType.Value);
            builder.AddContent(55, datasetType.Description);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class", "mb-3");
        builder.OpenComponent<IconUploadComponent>(58);
        // The uploader gets the current icon name and reports a new one through
        // ResourceNameChanged, which stores it in Dto.Icon.
        builder.AddComponentParameter(59, "ResourceName", ViewModel.Dto.Icon);
        builder.AddComponentParameter(60, "ResourceNameChanged", EventCallback.Factory.Create<string>(this, s => ViewModel.Dto.Icon = s));
        builder.AddComponentParameter(61, "FillColour", ViewModel.Dto.FillColour);
        builder.AddComponentParameter(62, "ProjectId", ViewModel.Project.ResourceId);
        builder.AddComponentParameter(63, "NotificationReference", NotificationReference);
        // Stores the rendered uploader instance in _iconUploader; the field is assigned only once
        // this component has been created during rendering.
        builder.AddComponentReferenceCapture(64, component => _iconUploader = (IconUploadComponent)component);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(65, "div");
        builder.AddAttribute(66, "class", "form-buttons");
        // The delete link appears only when CanDelete is true, and its click calls TryDelete
        // directly.
        if (ViewModel.CanDelete)
        {
            builder.OpenElement(67, "a");
            builder.AddAttribute(68, "class", "btn btn-danger");
            builder.AddAttribute(69, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TryDelete));
            builder.AddMarkupContent(70, "<i class=\"fa fa-fw fa-trash\"></i> ");
            builder.AddContent(71, Loc["Delete"].Value);
            builder.CloseElement();
        }
        if (ViewModel.CanEdit)
        {
            // type="submit" makes this button submit the enclosing form rather than run a handler
            // of its own.
            builder.OpenElement(72, "button");
            builder.AddAttribute(73, "class", "btn btn-primary");
            builder.AddAttribute(74, "type", "submit");
            // The cast means CanSave is read as ViewModelBase declares it; the button is disabled
            // whenever that value is false.
            builder.AddAttribute(75, "disabled", !((ViewModelBase)ViewModel).CanSave);
            builder.AddMarkupContent(76, "<i class=\"fa fa-fw fa-save\"></i> ");
            builder.AddContent(77, Loc["Save"].Value);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
