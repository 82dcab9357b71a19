/*
 * Code-behind for a Blazor component that edits a decimal filter on one named metadata field: an
 * operator plus up to two nullable operands. SearchTerm, SearchTerm2 and DataFilterOperator each
 * have a matching ...Changed callback, which is the Blazor naming pattern that lets a parent
 * two-way bind all three with @bind-. OperatorDetails hands a readonly array to the markup half of
 * this partial class, and dependency injection supplies the localizer.
 */
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch
{
    public partial class DecimalMetadataFilterControl : ComponentBase
    {
        private string _name;
        private decimal? _searchTerm;
        /// <summary>
        /// Second operand beside SearchTerm. It is its own parameter with its own callback, so each
        /// value is bound and reported separately.
        /// </summary>
        private decimal? _searchTerm2;
        private DataFilterOperator _dataFilterOperator;
        private readonly DataFilterOperatorDetail[] _operatorDetails;
        private EventCallback<decimal?> _searchTermChanged;
        private EventCallback<decimal?> _searchTerm2Changed;
        private EventCallback<DataFilterOperator> _dataFilterOperatorChanged;
        private IStringLocalizer<ModelClientStrings> _loc;

        [Parameter, EditorRequired]
        public string Name { get => _name; set => _name = value; }

        [Parameter]
        public decimal? SearchTerm { get => _searchTerm; set => _searchTerm = value; }

        [Parameter]
        public decimal? SearchTerm2 { get => _searchTerm2; set => _searchTerm2 = value; }

        [Parameter]
        public DataFilterOperator DataFilterOperator { get => _dataFilterOperator; set => _dataFilterOperator = value; }

        [Parameter]
        public EventCallback<decimal?> SearchTermChanged { get => _searchTermChanged; set => _searchTermChanged = value; }

        [Parameter]
        public EventCallback<decimal?> SearchTerm2Changed { get => _searchTerm2Changed; set => _searchTerm2Changed = value; }

        [Parameter]
        public EventCallback<DataFilterOperator> DataFilterOperatorChanged { get => _dataFilterOperatorChanged; set => _dataFilterOperatorChanged = value; }

        private DataFilterOperatorDetail[] OperatorDetails => _operatorDetails;

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get => _loc; set => _loc = value; }
    }
}
