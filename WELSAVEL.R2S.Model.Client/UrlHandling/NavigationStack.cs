/*
 * Keeps visited URLs in a list. Going back is possible once it holds two entries, and the target
 * is the second to last one.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Model.Client.UrlHandling;

public partial class NavigationStack : IDisposable
{
    private NavigationManager navigationManager;
    private const int MaxSize = 128;
    private readonly List<string> history;

    public bool CanGoBack => history.Count > 1;

    public string GoBackToUrl => history[^2];
}
