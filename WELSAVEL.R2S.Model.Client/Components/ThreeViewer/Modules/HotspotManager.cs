/*
 * Brings the viewer's displayed asset and tag hotspots in line with what the project context
 * reports around a position. SyncHotspotsAsync runs the 3D and tag lookups, and the 2D lookups
 * when an asset id is given, all at once. It merges and filters the results, then compares them
 * with the hotspots the engine already shows. It removes stale or unwanted ones before adding new
 * ones. All displayed state lives in ViewerHotspotEngine; Clear ends that use by detaching events.
 */
using Codify.Common;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine;
using WELSAVEL.R2S.Model.Source;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules {
  public partial class HotspotManager {
    public const float MinimumHotspotRenderDistance = 0.3f;
    private readonly ISphericalViewerHotspotEngine viewerHotspotEngine;

    public virtual ISphericalViewerHotspotEngine ViewerHotspotEngine { get; }

    public async Task SyncHotspots(
      IProjectContext context,
      Vector3D position,
      double assetHotspotRadius,
      double tagHotspotRadius
    ) {
      // No asset id is passed, so only the position-based lookups run.
      await SyncHotspotsAsync(context, position, assetHotspotRadius, tagHotspotRadius);
    }

    public async Task SyncHotspotsAsync(
      IProjectContext context,
      Vector3D position,
      double assetHotspotRadius,
      double tagHotspotRadius,
      AssetId? assetIdFor2dHotspots = null
    ) {
      // The 3D query radius grows by the viewer project's ArchiveVolumeSize, or by 0 when there is
      // no viewer or project; radius 5 with volume 2 queries 7.
      var source3d = context.Hotspots.Get3DForPosition(position, assetHotspotRadius + (this.ViewerHotspotEngine.Viewer?.Project?.ArchiveVolumeSize ?? 0));
      var sourceTag = context.Tags.GetTagsForPosition(position, tagHotspotRadius);
      Task<IEnumerable<Hotspot>> source2d = null;
      Task<IEnumerable<TagHotspot>> sourceTag2d = null;

      // The lookups run concurrently and are all awaited before any Result is read.
      var taskList = new List<Task>() { source3d, sourceTag };
      if(assetIdFor2dHotspots != null) {
        source2d = context.Hotspots.Get2DForAsset(assetIdFor2dHotspots.Value);
        sourceTag2d = context.Tags.Get2DTagsForAsset(context.ProjectId, assetIdFor2dHotspots.Value);
        taskList.Add(source2d);
        taskList.Add(sourceTag2d);
      }

      await Task.WhenAll(taskList);

      var hotspotSource = source3d.Result;
      // DateTimePoints takes the 3D results before they are merged with 2D results or filtered.
      if (ViewerHotspotEngine.Viewer?.View is { } view) view.DateTimePoints = hotspotSource.Cast<ISpaceTimePoint>().ToList();
      var hotspotSource2 = source2d?.Result;
      var tagSource = sourceTag.Result;
      var tagSource2 = sourceTag2d?.Result;

      if(hotspotSource2 != null && hotspotSource2.Any()) {
        hotspotSource = hotspotSource.Union(hotspotSource2).ToList();
      }
      if(tagSource2 != null && tagSource2.Any()) {
        tagSource = tagSource.Union(tagSource2).ToList();
      }

      hotspotSource = ViewerHotspotEngine.FilterAssetHotspots(hotspotSource, performSpatialFiltering: true);
      tagSource = ViewerHotspotEngine.FilterTagHotspots(tagSource);

      // Removal covers shown hotspots missing from the filtered source, plus shown ones
      // GetCloseAndOutOfRangeHotspots picks using the unwidened assetHotspotRadius.
      var hotspotsToRemove = Except(ViewerHotspotEngine.AssetHotspots, hotspotSource)
        .Concat(
          GetCloseAndOutOfRangeHotspots(
            position: position ,
            maxDistance: assetHotspotRadius,
            hotspots: ViewerHotspotEngine.AssetHotspots
          )
        );

      var newAssetHotspots = FilterCloseAndOutOfRangeHotspots(
        position: position,
        maxDistance: assetHotspotRadius,
        hotspots: Except(hotspotSource, ViewerHotspotEngine.AssetHotspots)
      );
      var existingTags = Except(ViewerHotspotEngine.TagHotspots, tagSource);
      var tagsToRemove = existingTags.Concat(GetCloseTagHotspots(position: position, hotspots: ViewerHotspotEngine.TagHotspots));

      var newTags = FilterCloseTagHotspots(
        position: position,
        hotspots: Except(tagSource, ViewerHotspotEngine.TagHotspots)
      );
      // Removals run before additions, first for assets and then for tags.
      await ViewerHotspotEngine.RemoveHotspots(hotspotsToRemove);

      if(newAssetHotspots.Any()) {
        await ViewerHotspotEngine.AddNewAssetHotspots(newAssetHotspots);
      }

      await ViewerHotspotEngine.RemoveTags(tagsToRemove);

      if(newTags.Any()) {
        await ViewerHotspotEngine.AddNewTagHotspots(newTags);
      }
    }

    /// <summary>
    /// The result is a set, so duplicates collapse and order is lost; equality is T's default
    /// comparer.
    /// </summary>
    internal static HashSet<T> Except<T>(IEnumerable<T> source, IEnumerable<T> excluded) {
      var result = new HashSet<T>(source);
      result.ExceptWith(excluded);
      return result;
    }

    public async Task Clear2DHotspots() {
      await this.ViewerHotspotEngine.Clear2DHotspots();
    }

    public async Task Clear() {
      // Events are detached only after the engine's clear has finished.
      await this.ViewerHotspotEngine.Clear();
      this.ViewerHotspotEngine.DetachEvents();
    }
  }
}
