/*
 * Pairs a debounce helper with an event through which subscribers learn that a markup polygon
 * changed.
 */
using WELSAVEL.R2S.Core.Client.Services;
using System.Runtime.CompilerServices;

namespace WELSAVEL.R2S.Model.Client.Services;

public partial class MarkupPolygonChangedService
{
    private readonly DebounceService debounceService;
    public event EventHandler MarkupPolygonChanged;
}
