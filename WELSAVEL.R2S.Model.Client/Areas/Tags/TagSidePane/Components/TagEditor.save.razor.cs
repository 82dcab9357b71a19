/*
 * After the frustum position is chosen, starts position editing and requests a re-render so the
 * new editing state appears.
 */
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Model.Tags;
using System;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;

public partial class TagEditor
{
    private async Task FrustrumPositionSelected()
    {
        await StartSettingPosition();
        StateHasChanged();
    }
}
