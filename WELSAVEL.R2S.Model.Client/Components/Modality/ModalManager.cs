/*
 * Tracks modal mode. The mode is on while ModalOwners holds at least one owner. ModalOptions is a
 * stack, so the options pushed most recently are the ones that apply.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System;

namespace WELSAVEL.R2S.Model.Client.Components.Modality;

public partial class ModalManager
{
    private EventHandler<ModalOwner> modalHasStarted;
    private EventHandler modalHasStopped;
    private HashSet<ModalOwner> modalOwners;
    private Stack<ModalOptions> modalOptions;

    public bool IsModalModeEnabled => ModalOwners.Count > 0;
    /// <summary>
    /// Returns null when no options are stacked.
    /// </summary>
    public ModalOptions ModalModeOptions => ModalOptions.Count > 0 ? ModalOptions.Peek() : null;
    public event EventHandler<ModalOwner> ModalModeHasStarted;
    public event EventHandler ModalModeHasStopped;
    public HashSet<ModalOwner> ModalOwners { get; private set; }
    private Stack<ModalOptions> ModalOptions { get; set; }
}
