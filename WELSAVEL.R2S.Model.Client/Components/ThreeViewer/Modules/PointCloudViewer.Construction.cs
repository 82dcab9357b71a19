/*
 * Creates the point cloud viewer with its source, base address, access token and settings, plus
 * empty sets of loaded clouds. Focus and Unfocus load and unload the clouds.
 * UpdatePointCloudSettings pushes point size and budget to the loaded group and asks for a redraw.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;

public partial class PointCloudViewer
{
    public PointCloudViewer(ThreeViewer viewer, IPointCloudSource pointCloudSource, Uri baseUri, AccessTokenWrapper accessTokenWrapper, PointCloudViewerSettings settings)
    {
        this.viewer = viewer;
        this.pointCloudSource = pointCloudSource;
        this.baseUri = baseUri;
        this.accessTokenWrapper = accessTokenWrapper;
        this.settings = settings;
        this.loadedPointCloudIds = new HashSet<PointCloudId>();
        this.loadedPointClouds = new HashSet<string>();
        // The public name set is the same instance as the private one, so it reflects later loads
        // and unloads.
        this.LoadedPointCloudNames = this.loadedPointClouds;
        // Each semaphore admits one caller at a time, so initialisation and drawable creation
        // never overlap themselves.
        this.initialiseSemaphore = new SemaphoreSlim(1, 1);
        this.pointDrawableCreationSemaphore = new SemaphoreSlim(1, 1);
    }

    public Task Focus() => Initialise();

    public Task Unfocus() => UnloadPointClouds();

    /// <summary>
    /// Applies the viewer settings (point size and budget) to the loaded point clouds.
    /// </summary>
    internal void UpdatePointCloudSettings()
    {
        var group = this.pointCloudGroupDrawable?.PointCloudGroup;
        // Until a point cloud group is drawn there is nothing to apply the settings to.
        if (group == null)
        {
            return;
        }

        // Both sets are started without being awaited, so the redraw request may come before they
        // finish.
        _ = this.viewer.Three.SetAsync(group.Reference, "pointSize", this.settings.PointCloudSize);
        _ = this.viewer.Three.SetAsync(group.Reference, "pointBudget", this.settings.PointCloudLimit);
        this.viewer.RequestRedraw();
    }
}
