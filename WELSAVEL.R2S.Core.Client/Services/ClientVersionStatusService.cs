/*
 * Holds the client's version state: CurrentVersion is read live from the injected version source,
 * while CurrentStatus starts as Unknown and, like MinimumClientVersion, can be set only inside
 * this class; subscribers attach to OnVersionStateUpdated.
 */
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.Client.Utility;

namespace WELSAVEL.R2S.Core.Client.Services;

public partial class ClientVersionStatusService
{
    #region Events

    public event EventHandler<VersionStatusChangedEventArgs> OnVersionStateUpdated;
    #endregion

    #region Instance Variables

    #region Instance Properties

    public Version CurrentVersion => VersionSource.Version;
    public ClientVersionStatus CurrentStatus { get; private set; } = ClientVersionStatus.Unknown;
    public Version MinimumClientVersion { get;  private set; }

    /// <summary>
    /// Tell what supplies assembly version.
    /// </summary>
    protected IVersionSource VersionSource { get; }

    #endregion

    #endregion
}
