/*
 * Blazor dialog component that carries a title, message, API key and visibility flag, and copies
 * the key to the browser clipboard through JavaScript interop when the copy action runs.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.DataSource.Extensions;
using WELSAVEL.R2S.Application.Client.Localisation;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users;

public partial class ServiceApiKeyDialog : ComponentBase
{
    private string? _title;
    private string? _message;
    private string? _apiKey;
    private bool _showDialog;

    public string? Title { get; set; }
    public string? Message { get; set; }
    /// <summary>
    /// Callers can read the key, but only this component can assign it.
    /// </summary>
    public string? ApiKey { get; private set; }
    public bool Visible { get; set; }

    [Inject]
    protected IJSRuntime JSRuntime { get; set; } = default!;

    [Inject] private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = default!;

    private async Task CopyToClipboard()
    {
        // Passes ApiKey to the browser's navigator.clipboard.writeText; awaiting lets a JavaScript
        // failure, such as denied clipboard access, surface here as an exception.
        await JSRuntime.InvokeVoidAsync("navigator.clipboard.writeText", ApiKey);
    }
}
