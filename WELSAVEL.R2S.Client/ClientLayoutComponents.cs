using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;

namespace WELSAVEL.R2S.Client;

/// <summary>
/// The components this application adds to the main layout: the host of the prompt dialogs.
/// </summary>
public class ClientLayoutComponents : ILayoutComponents
{
    public IEnumerable<RenderFragment> Components { get; } =
    [
        builder =>
        {
            builder.OpenComponent<PromptDialog>(0);
            builder.CloseComponent();
        }
    ];
}
