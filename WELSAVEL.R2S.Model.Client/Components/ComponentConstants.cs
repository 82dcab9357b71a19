namespace WELSAVEL.R2S.Model.Client.Components;

/// <summary>
/// Settings the pages give to grid columns.
/// </summary>
public static class ComponentConstants
{
    public static class FilterMenu
    {
        public static class InputType
        {
            public const string Text = "text";
        }
    }

    public static class FilterOperator
    {
        /// <summary>
        /// Grid string filters use Contains, so a typed fragment matches anywhere in the text.
        /// </summary>
        public const Telerik.Blazor.StringFilterOperator String = Telerik.Blazor.StringFilterOperator.Contains;
    }
}
