/*
 * Declares the inputs of a position editor: a nullable Vector3D Position bound two-way through
 * PositionChanged, an OnChange callback that may carry null, and Enabled and ShowSteppers flags
 * that both default to true.
 */
using System.Linq.Expressions;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Form;

namespace WELSAVEL.R2S.Model.Client.Components.Positions;

public partial class PositionInput
{
  private double? _x;
  private double? _y;
  private double? _z;
  private Vector3D? _previousPosition;

  /// <summary>
  /// Defaults to an empty Project when no cascading value is supplied.
  /// </summary>
  [CascadingParameter]
  public virtual Project CurrentProject { get; set; } = new();

  [Parameter]
  public Vector3D? Position { get; set; }

  [Parameter]
  public EventCallback<Vector3D> PositionChanged { get ; set; }

  [Parameter]
  public EventCallback<Vector3D?> OnChange { get ; set; }

  [Parameter]
  public bool Enabled { get; set; } = true;

  [Parameter]
  public bool ShowSteppers { get; set; } = true;

  [Inject]
  private IStringLocalizer<ModelClientStrings> Loc { get; init; }
}
