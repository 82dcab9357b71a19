/*
 * Declares the state of a date-time metadata filter: an absolute range given by SearchTerm and
 * SearchTerm2, or a relative period chosen by integer id from RelativeDateFilterPeriods, each with
 * a callback for two-way binding. When a relative period is picked, OnRelativePeriodChanged stores
 * its id, applies it through ApplyRelativeDateTime, then reports the id and both search terms to
 * the parent in that order.
 */
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using static System.Net.Mime.MediaTypeNames;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch;

public partial class DateTimeMetadataFilterControl
{
  private string _name;
  private DateTime? _searchTerm;
  private DateTime? _searchTerm2;
  private EventCallback<DateTime?> _searchTermChanged;
  private EventCallback<DateTime?> _searchTerm2Changed;

  private EventCallback<bool> _relativePeriodOptionChanged;
  private EventCallback<int?> _dateFilterPeriodIntIdChanged;
  private bool _isRelativePeriod;
  private int? _selectedRelativeDateFilterPeriodIntId;
  private IList<RelativeDateFilterPeriod> _relativeDateFilterPeriods;
  private IList<Option> _dateTimeOptions;

  /// <summary>
  /// EditorRequired makes tooling warn when a usage omits Name; the setter itself accepts any
  /// value, including null.
  /// </summary>
  [Parameter, EditorRequired]
  public string Name
  {
    get => this._name;
    set => this._name = value;
  }

  [Parameter]
  public DateTime? SearchTerm
  {
    get => this._searchTerm;
    set => this._searchTerm = value;
  }

  [Parameter]
  public DateTime? SearchTerm2
  {
    get => this._searchTerm2;
    set => this._searchTerm2 = value;
  }

  [Parameter]
  public EventCallback<DateTime?> SearchTermChanged
  {
    get => this._searchTermChanged;
    set => this._searchTermChanged = value;
  }

  [Parameter]
  public EventCallback<DateTime?> SearchTerm2Changed
  {
    get => this._searchTerm2Changed;
    set => this._searchTerm2Changed = value;
  }

  [Parameter]
  public EventCallback<bool> RelativePeriodOptionChanged
  {
    get => this._relativePeriodOptionChanged;
    set => this._relativePeriodOptionChanged = value;
  }

  [Parameter]
  public EventCallback<int?> DateFilterPeriodIntIdChanged
  {
    get => this._dateFilterPeriodIntIdChanged;
    set => this._dateFilterPeriodIntIdChanged = value;
  }

  [Parameter]
  public bool IsRelativePeriod
  {
    get => this._isRelativePeriod;
    set => this._isRelativePeriod = value;
  }

  [Parameter]
  public int? SelectedRelativeDateFilterPeriodIntId
  {
    get => this._selectedRelativeDateFilterPeriodIntId;
    set => this._selectedRelativeDateFilterPeriodIntId = value;
  }

  [Parameter]
  public IList<RelativeDateFilterPeriod> RelativeDateFilterPeriods
  {
    get => this._relativeDateFilterPeriods;
    set => this._relativeDateFilterPeriods = value;
  }

  /// <summary>
  /// Private list of text and nullable-bool pairs, not settable by a parent.
  /// </summary>
  private IList<Option> DateTimeOptions
  {
    get => this._dateTimeOptions;
    set => this._dateTimeOptions = value;
  }

  /// <summary>
  /// The id is stored before ApplyRelativeDateTime runs, so that call and the three notifications
  /// see the new selection; the search terms are reported only after it runs, so the parent
  /// receives whatever values it left in SearchTerm and SearchTerm2.
  /// </summary>
  private async void OnRelativePeriodChanged(int? selectedRelativeDateFilterPeriodIntId)
  {
    this.SelectedRelativeDateFilterPeriodIntId = selectedRelativeDateFilterPeriodIntId;
    this.ApplyRelativeDateTime(this.SelectedRelativeDateFilterPeriodIntId);
    await this.DateFilterPeriodIntIdChanged.InvokeAsync(this.SelectedRelativeDateFilterPeriodIntId);
    await this.SearchTermChanged.InvokeAsync(this.SearchTerm);
    await this.SearchTerm2Changed.InvokeAsync(this.SearchTerm2);
  }

  [Inject]
  private IStringLocalizer<ModelClientStrings> Loc { get; init;}

  /// <summary>
  /// Pairs display text with a nullable bool Value, so null is a third state besides true and
  /// false.
  /// </summary>
  private class Option
  {
    private string _text;
    private bool? _value;

    public string Text
    {
      get => this._text;
      set => this._text = value;
    }

    public bool? Value
    {
      get => this._value;
      set => this._value = value;
    }
  }
}
