namespace WELSAVEL.R2S.Model.Client.Components.Modality;

/// <summary>
/// Lets one owner at a time (a side pane, a tool) put the viewer into a modal mode.
/// </summary>
public partial class ModalManager
{
    /// <summary>
    /// The public properties hold the same collections as the fields, so a change through either
    /// shows in both.
    /// </summary>
    public ModalManager()
    {
        modalOwners = new HashSet<ModalOwner>();
        modalOptions = new Stack<ModalOptions>();
        ModalOwners = modalOwners;
        ModalOptions = modalOptions;
    }

    /// <summary>
    /// Starts the modal mode for <paramref name="owner"/>; fails when another owner holds it (unless the owner opens inside it).
    /// </summary>
    public bool TryStartModalMode(ModalOwner owner, ModalOptions options = null)
    {
        // Refuses only while another owner holds the mode and this owner is not nested in it; an
        // owner that already holds the mode succeeds again.
        if (ModalOwners.Count > 0 && !ModalOwners.Contains(owner) && !IsNestedIn(owner, ModalOwners))
        {
            return false;
        }

        // Add is false for an owner already holding the mode, so starting again pushes no second
        // options and raises no event.
        if (ModalOwners.Add(owner))
        {
            ModalOptions.Push(options ?? new ModalOptions());
            ModalModeHasStarted?.Invoke(this, owner);
        }

        return true;
    }

    /// <summary>
    /// Whether <paramref name="owner"/> opens inside the owners that hold the modal mode: a measurement is edited inside the measurement side pane.
    /// </summary>
    private static bool IsNestedIn(ModalOwner owner, HashSet<ModalOwner> owners) =>
        owner == ModalOwner.MeasurementEdit && owners.All(o => o is ModalOwner.MeasurementSidePane or ModalOwner.MeasurementEdit);

    /// <summary>
    /// Ends the modal mode of <paramref name="owner"/>; fails when it does not hold it.
    /// </summary>
    public bool TryStopModalMode(ModalOwner owner)
    {
        // An owner that does not hold the mode changes nothing and raises no event.
        if (!ModalOwners.Remove(owner))
        {
            return false;
        }

        if (ModalOptions.Count > 0)
        {
            ModalOptions.Pop();
        }

        ModalModeHasStopped?.Invoke(this, EventArgs.Empty);
        return true;
    }
}
