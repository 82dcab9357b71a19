using System;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine;

/// <summary>
/// An archive image: the asset taken at a date.
/// </summary>
public record AssetIdDateRecord(AssetId AssetId, DateTime DateTime);
