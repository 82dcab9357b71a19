/*
 * Makes panels mutually exclusive: when a panel reports that it opened, every other open panel in
 * the list is closed.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using WELSAVEL.R2S.Mathematics;
using System.Numerics;

namespace WELSAVEL.R2S.Model.Client.Components.Panels;

public partial class PanelManager
{
    private IList<IPanel> panels;

    private void Panel_PanelVisiblityChanged(object sender, bool isOpen)
    {
        // Reports that a panel closed need no action.
        if (!isOpen)
            return;

        foreach (var panel in this.panels.Where(x => x.IsOpen).Select(x => x as Panel))
        {
            // The sender is the panel that just opened, so it stays open.
            if (panel != sender)
            {
                panel.Close();
            }
        }
    }
}
