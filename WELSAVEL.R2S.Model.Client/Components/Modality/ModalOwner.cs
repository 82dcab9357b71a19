using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Components.Modality;

/// <summary>
/// A set of modal owners capturing all parts of the frontend that need modal showing/hiding to
/// occur on activation/deactivation.
/// </summary>
public enum ModalOwner
{
    /// <summary>
    /// The modal dialog to confirm a search polygon placement.
    /// </summary>
    PositionSearchPointSelector,

    /// <summary>
    /// The modal dialog to place a searchpoint, and use it to open a tinygis survey.
    /// </summary>
    PointSelectionTool,

    /// <summary>
    /// The sidepane listing measurements.
    /// </summary>
    MeasurementSidePane,

    /// <summary>
    /// A modal for editing a measurement
    /// </summary>
    MeasurementEdit,

    /// <summary>
    /// The modal for the TagPanel.
    /// </summary>
    TagPanel,
    
    /// <summary>
    /// The modal used when viewing annotations
    /// </summary>
    AnnotationPanel
}
