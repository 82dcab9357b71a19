/*
 * A menu with a title resource key, a class string and a list of items. IsVisible calls Visibility
 * on each read and treats a missing delegate as visible.
 */
namespace WELSAVEL.R2S.Core.Client.Menus;

public class Menu
{
    private string @class;
    private Func<bool> visibility;
    private string titleResourceKey;
    private IList<MenuItem> items;

    public string TitleResourceKey { get; set; }
    public Func<bool> Visibility { get; set; }
    public bool IsVisible => Visibility?.Invoke() ?? true;
    public string Class { get; set; }
    public IList<MenuItem> Items { get; set; }
}
