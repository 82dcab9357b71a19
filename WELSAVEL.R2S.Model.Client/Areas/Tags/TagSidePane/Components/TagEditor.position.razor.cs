/*
 * Enters position editing only when the viewer's asset has aligned spherical point clouds and
 * those clouds load from the project.
 */
using WELSAVEL.R2S.Model.Tags;
using System;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;

public partial class TagEditor
{
    private async Task StartSettingPosition()
    {
        if (Viewer != null)
        {

            var valid = Viewer.IsAssetPointCloudAlignedSpherical;
            if (valid)
            {
                valid = await Viewer.PointCloudViewer.LoadPointCloudsFromProject(Viewer.AlignedPointCloudIds);
            }

            if (valid)
            {
                IsEditingPosition = true;
                // The selection tool starts from the tag's stored position, or from none when the
                // position is null.
                await PointSelectionTool.StartSettingPosition(Dto.Position?.ToVector3D());
            }
        }
    }
}
