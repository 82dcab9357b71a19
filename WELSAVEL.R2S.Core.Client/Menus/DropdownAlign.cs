/*
 * Which side a menu item's dropdown aligns to.
 */
namespace WELSAVEL.R2S.Core.Client.Menus;

public enum DropdownAlign
{
	Start,
	End
}
