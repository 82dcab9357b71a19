namespace WELSAVEL.R2S.Core.Client.Menus;

public partial class MenuItem
{
	/// <summary>
	/// The title shown as it is, when the item has no <see cref="TitleResourceKey"/>.
	/// </summary>
	public string Title { get; set; }
}
