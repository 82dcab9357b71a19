namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;

public partial class CollapsibleList
{
    /// <summary>
    /// Opens or closes the list as <see cref="WillInitialiseOpen"/> says, each time it changes.
    /// </summary>
    protected override void OnParametersSet()
    {
        // This acts only when the parameter value changes, so other re-renders leave the list's
        // open or closed state alone.
        if (previousWillInitaliseOpen != WillInitialiseOpen)
        {
            previousWillInitaliseOpen = WillInitialiseOpen;
            WillInitialiseClosed = !WillInitialiseOpen;
        }
    }
}
