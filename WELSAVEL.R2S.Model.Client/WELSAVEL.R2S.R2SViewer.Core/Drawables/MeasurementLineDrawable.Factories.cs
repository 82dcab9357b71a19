/*
 * Provides static factories for the 2D and 3D measurement line drawables. Each factory passes its
 * arguments unchanged to the matching constructor and returns the new instance. The two types
 * differ in their concrete type and their TargetScene.
 */
using System;
using System.Numerics;
using System.Threading.Tasks;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using ThreeCS;
#pragma warning disable CS1591

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

internal sealed partial class MeasurementLine2DDrawable : MeasurementLineDrawable
{
    /// <summary>
    /// Being getter-only, TargetScene can be assigned only during construction of this type.
    /// </summary>
    protected override Scene TargetScene { get; }

    public static async Task<MeasurementLine2DDrawable> CreateAsync(
        MeasurementLine measurementLine,
        ThreeViewer viewer,
        Three three,
        R2SScene scene,
        Layer layer)
    {
        // Awaiting a completed task keeps the method asynchronous without doing any asynchronous
        // work.
        await Task.CompletedTask;

        return new MeasurementLine2DDrawable(
            measurementLine,
            viewer,
            three,
            scene,
            layer);
    }
}

internal sealed partial class MeasurementLine3DDrawable : MeasurementLineDrawable
{
    /// <summary>
    /// Like the 2D variant, this getter-only scene can be set only during construction.
    /// </summary>
    protected override Scene TargetScene { get; }

    public static async Task<MeasurementLine3DDrawable> CreateAsync(
        MeasurementLine measurementLine,
        ThreeViewer viewer,
        Three three,
        R2SScene scene,
        Layer layer)
    {
        await Task.CompletedTask;

        return new MeasurementLine3DDrawable(
            measurementLine,
            viewer,
            three,
            scene,
            layer);
    }
}
