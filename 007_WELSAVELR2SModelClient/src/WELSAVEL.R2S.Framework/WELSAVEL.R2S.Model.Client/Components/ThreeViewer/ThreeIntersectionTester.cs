using System;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public class ThreeIntersectionTester : IIntersectionTester
{
    public ThreeCS.Raycaster Raycaster { get; }

    public ThreeViewer Viewer { get; }

    private readonly ValueTuple<ThreeCS.Scene, IR2SCamera>[] sceneCameraPair;

    private readonly Layer[] clickableLayers;

    private readonly ThreeViewer viewer;

    private readonly ThreeCS.Raycaster raycaster;
}
