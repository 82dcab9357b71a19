namespace WELSAVEL.R2S.Core.Client.Menus;

/// <summary>
/// Base of the builders that put together the menus of a layout.
/// </summary>
public abstract class MenuBuilder
{
    private readonly MenuCollection menus = new();

    protected void AddMenu(string key, Menu menu)
    {
        menus.Add(key, menu);
    }

    public MenuCollection Build()
    {
        // Returns the live collection, not a copy; menus added later also appear in it.
        return menus;
    }
}
