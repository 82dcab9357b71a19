/*
 * Code-behind for a Blazor component that edits a nullable boolean filter value for one named
 * metadata field. The parent passes the required Name, the current SearchTerm and an operator.
 * SearchTerm together with SearchTermChanged follows the Blazor naming pattern that allows
 * @bind-SearchTerm. The private Option list and the injected localizer serve the markup half of
 * this partial class.
 */
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch
{
    public partial class BooleanMetadataFilterControl : ComponentBase
    {
        private string _name;
        private bool? _searchTerm;
        private DataFilterOperator _filterOperator;
        private EventCallback<bool?> _searchTermChanged;
        private IList<Option> _values;
        private IStringLocalizer<ModelClientStrings> _loc;

        [Parameter, EditorRequired]
        public string Name { get => _name; set => _name = value; }

        [Parameter]
        public bool? SearchTerm { get => _searchTerm; set => _searchTerm = value; }

        [Parameter]
        public DataFilterOperator DataFilterOperator { get => _filterOperator; set => _filterOperator = value; }

        [Parameter]
        public EventCallback<bool?> SearchTermChanged { get => _searchTermChanged; set => _searchTermChanged = value; }

        private IList<Option> Values { get => _values; set => _values = value; }

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get => _loc; set => _loc = value; }

        /// <summary>
        /// Pairs a display text with a nullable boolean, so one entry can stand for true, false or
        /// no value at all.
        /// </summary>
        private class Option 
        {
            private string _text;
            private bool? _value;

            public string Text { get => _text; set => _text = value; }
            public bool? Value { get => _value; set => _value = value; }
        }
    }
}
