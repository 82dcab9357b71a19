/*
 * Blazor component that takes a list of tree items, a tooltip for their checkboxes, an icon type
 * and a project id, with text supplied by an injected localizer.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial class SimpleCheckTreeView : ComponentBase
{
    private List<IDatasetTreeItem> pageItems;
    private string pageTooltip;
    private ProjectIconType pageIconType;
    private Guid pageProjectId;
    private IStringLocalizer<ModelClientStrings> loc;

    [Parameter, EditorRequired]
    public List<IDatasetTreeItem> Items { get; set; }

    [Parameter, EditorRequired]
    public string CheckboxTooltip { get; set; }

    /// <summary>
    /// This is not EditorRequired, so it keeps its type's default value when a parent omits it.
    /// </summary>
    [Parameter]
    public ProjectIconType IconType { get; set; }

    [Parameter, EditorRequired]
    public Guid ProjectId { get; set; }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }
}
