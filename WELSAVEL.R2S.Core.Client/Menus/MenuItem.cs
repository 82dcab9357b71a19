/*
 * One menu entry holding a route, a new-tab flag, an OnClick handler, a divider flag, an alignment
 * and nested child Items, so entries can form a tree. IsVisible evaluates Visibility again on each
 * read and counts a null delegate as visible.
 */
using Codify.Common.Utility;

namespace WELSAVEL.R2S.Core.Client.Menus;

public partial class MenuItem
{
	private string route;
	private string titleResourceKey;
	private bool shouldOpenInNewTab;
	private string titleIcon;
	private Func<Task> onClick;
	private Func<bool> visibility;
	private string @class;
	private DropdownAlign dropdownAlign;
	private bool isDivider;
	private IEnumerable<MenuItem> items;

	public string TitleResourceKey { get; set; }
	public string TitleIcon { get; set; }
	public bool ShouldOpenInNewTab { get; set; }
	public string Route { get; set; }
	public Func<Task> OnClick { get; set; }
	public Func<bool> Visibility { get; set; }
	public bool IsVisible => Visibility?.Invoke() ?? true;
	public string Class { get; set; }
	public DropdownAlign DropdownAlign { get; set; }
	public bool IsDivider { get; set; }
	public IEnumerable<MenuItem> Items { get; set; }
}
