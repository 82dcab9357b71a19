namespace WELSAVEL.R2S.Model.Client.Components;

/// <summary>
/// Names of the svg icons (under images/svg-icons) the components show.
/// </summary>
public static class MxConst
{
    public static class IconNames
    {
        public static class Tags
        {
            /// <summary>
            /// The filled icon is used for the open state and the regular icon for the closed
            /// state.
            /// </summary>
            public const string Open = "ic_fluent_tag_24_filled";
            public const string Closed = "ic_fluent_tag_24_regular";
        }
    }
}
