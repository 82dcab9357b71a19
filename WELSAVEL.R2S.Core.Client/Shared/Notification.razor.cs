/*
 * Holds a settable reference to a Telerik notification component instance.
 */
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Core.Client.Shared;

public class Notification
{
    #region Instance Variables

    #region Instance Properties
    
    public TelerikNotification Instance { get; set; }

    #endregion

    #endregion
}
