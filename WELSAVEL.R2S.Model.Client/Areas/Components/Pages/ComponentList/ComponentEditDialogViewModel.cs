/*
 * Holds the ids and edit data for the component edit dialog. LoadAsync fetches a ComponentEditDto
 * for the current ProjectId and ComponentId through the component service caller. SaveAsync sends
 * ComponentEditDto back with the same ProjectId. Setting an id or the DTO goes through
 * SetPropertyStateHasChanged, and both ids must be set before either call.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using MaxLengthAttribute = Codify.Common.Validation.MaxLengthAttribute;

namespace WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList;

public partial class ComponentEditDialogViewModel : ViewModelBase
{
	private readonly WELSAVEL.R2S.Core.Client.Contexts.ServiceCaller<WELSAVEL.R2S.Model.WebServiceContracts.Services.IComponentService> componentServiceProxy;
	private ProjectId projectId;
	private ComponentId componentId;
	/// <summary>
	/// Starts as a new empty DTO, so it is never null before LoadAsync replaces it with the fetched
	/// one.
	/// </summary>
	private ComponentEditDto componentEditDto = new ComponentEditDto();
	public ProjectId ProjectId
	{
		get => projectId; 
		set => this.SetPropertyStateHasChanged(out this.projectId, value);
	}

	public ComponentId ComponentId 
	{ 
		get => componentId; 
		set => this.SetPropertyStateHasChanged(out componentId, value); 
	}

	public ComponentEditDto ComponentEditDto
	{
		get => componentEditDto;
		set => this.SetPropertyStateHasChanged(out componentEditDto, value);
	}

	/// <summary>
	/// Validation rejects a blank or whitespace-only name and caps it at 250 characters.
	/// </summary>
	[CannotBeEmptyOrWhiteSpace] [MaxLength(250)] public string Name { get; set; }
	public Vector3Dto Position { get; set; }
	public Vector3Dto Orientation { get; set; }
	public Vector3Dto Scale { get; set; }

	public double? BoundingBoxMinWorldX { get; set; }
	public double? BoundingBoxMinWorldY { get; set; }
	public double? BoundingBoxMinWorldZ { get; set; }
	public double? BoundingBoxMaxWorldX { get; set; }
	public double? BoundingBoxMaxWorldY { get; set; }
	public double? BoundingBoxMaxWorldZ { get; set; }

	/// <summary>
	/// True if at least one of the six world bounding-box bounds has a value; false only when all
	/// six are null.
	/// </summary>
	private bool AreAnyBoundingBoxValuesSet
	{
		get
		{
			return BoundingBoxMinWorldX.HasValue || BoundingBoxMinWorldY.HasValue ||
				   BoundingBoxMinWorldZ.HasValue || BoundingBoxMaxWorldX.HasValue ||
				   BoundingBoxMaxWorldY.HasValue || BoundingBoxMaxWorldZ.HasValue;
		}
	}

	// Public
	public async Task LoadAsync()
	{
		ComponentEditDto = await componentServiceProxy.CallAsync(service => service.GetComponentForEdit(ProjectId, ComponentId));
	}
	public async Task SaveAsync()
	{
		await componentServiceProxy.CallAsync(service => service.UpdateComponent(ProjectId, ComponentEditDto));
	}
}
