namespace WELSAVEL.R2S.Core.Client.Services;

public class BusyOverlayService
{
    #region Events

    public event EventHandler BusyChanged;

    #endregion

    #region Instance Variables

    #region Instance Properties

    /// <summary>
    /// This specifies whether any busy tasks are being executed where the user should not interact with the application.
    /// </summary>
    public bool IsBusy { get; }

    #endregion

    #region Instance Fields

    private int busyCount = 0;

    #endregion

    #endregion
}
