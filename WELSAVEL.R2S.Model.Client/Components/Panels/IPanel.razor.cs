/*
 * Exposes a Panel; IsOpen reads false whenever Panel is null or closed.
 */
using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Model.Client.Components.Panels;

public interface IPanel
{
    public Panel Panel { get; set; }

    public bool IsOpen => Panel?.IsOpen == true;
}
