/*
 * Recomputes Title from GetPageTitle, such as after a save.
 */
namespace WELSAVEL.R2S.Core.Client.Pages;

public abstract partial class PageViewModelBase
{
    public void RefreshPageTitle()
    {
        Title = GetPageTitle();
    }
}
