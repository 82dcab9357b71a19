using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace WELSAVEL.R2S.Model.Client.Components.SidePane;

public partial class SidePane
{
	/// <summary>
	/// This is a plain property, not a [Parameter], so a parent re-render never overwrites it. Each
	/// new instance starts at false.
	/// </summary>
	public bool IsRendered { get; set; } = false;

	#region Parameters
	/// <summary>
	/// Content of the Side Pane.
	/// </summary>
	[EditorRequired]
	[Parameter]
	public RenderFragment ChildContent { get; set; } = null!;

	/// <summary>
	/// Class assigned to the Side Pane. The user may choose their own class.
	/// </summary>
	[Parameter]
	public string Class { get; set; } = null!;

	/// <summary>
	/// Width of the Side Pane.
	/// </summary>
	[EditorRequired]
	[Parameter]
	public string Width { get; set; } = null!;

	/// <summary>
	/// Maximum width of the Side Pane.
	/// </summary>
	[EditorRequired]
	[Parameter]
	public string MaxWidth { get; set; } = null!;

	/// <summary>
	/// Minimum width of the Side Pane.
	/// </summary>
	[EditorRequired]
	[Parameter]
	public string MinWidth { get; set; } = null!;

	/// <summary>
	/// Whether the Side Pane is expanded or not.
	/// </summary>
	[Parameter]
	public bool IsExpanded { get; set; } = default!;

	/// <summary>
	/// Event called when the Side Pane is expanded or collapsed.
	/// </summary>
	[Parameter]
	public EventCallback<bool> IsExpandedChanged { get; set; } = default!;

	/// <summary>
	/// Event called when the Side Pane is expanded or collapsed.
	/// </summary>
	[Parameter]
	public EventCallback<bool> OnExpandedChanged { get; set; } = default!;

	#endregion
	#region Localisation

	/// <summary>
	/// Filled in by Blazor's injection before SetParametersAsync and OnInitialized run. Until then
	/// it holds only the null! placeholder, so it must not be read from the constructor.
	/// </summary>
	[Inject]
	private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;

	#endregion
}
