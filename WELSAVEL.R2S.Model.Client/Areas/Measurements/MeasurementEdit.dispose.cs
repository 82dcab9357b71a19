/*
 * On disposal, tries to stop modal mode with the measurement editor named as its owner.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Measurements;

public partial class MeasurementEdit
{
    public void Dispose()
    {
        ModalManager.TryStopModalMode(WELSAVEL.R2S.Model.Client.Components.Modality.ModalOwner.MeasurementEdit);
    }
}
