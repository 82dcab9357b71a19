/*
 * Read-only view model that exposes a wrapped Component's id, display name and UTC upload time.
 */
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using System;
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList;

public partial class ComponentOverviewViewModel
{
	private readonly Component component;

	private readonly UrlSlug urlSlug;

	/// <summary>
	/// Unwraps the nullable id with Value, so reading this throws if the component has no id.
	/// </summary>
	public ComponentId ComponentId => component.ComponentId!.Value;
	public string DisplayName => component.DisplayName;
	public DateTime UploadedUtc => component.UploadedUtc;
}
