/*
 * Event data carrying one piece of pasted text in Text.
 */
namespace WELSAVEL.R2S.Core.Client;

using System;

public class PasteTextEventArgs : EventArgs
{
    public string Text { get; set; } = default!;
}
