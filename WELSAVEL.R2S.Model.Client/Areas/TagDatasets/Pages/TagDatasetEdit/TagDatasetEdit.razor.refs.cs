/*
 * Holds the page's icon upload component, which stays null until assigned.
 */
using WELSAVEL.R2S.Model.Client.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;

public partial class TagDatasetEditPage
{
    private IconUploadComponent _iconUploader = null!;
}
