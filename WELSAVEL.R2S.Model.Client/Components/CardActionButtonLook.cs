/*
 * Lists the button looks, whose lowercased names CardActionButton puts into its CSS classes.
 */
namespace WELSAVEL.R2S.Model.Client.Components;

public enum CardActionButtonLook
{
    Flat,
    Outline,
    Solid,
}
