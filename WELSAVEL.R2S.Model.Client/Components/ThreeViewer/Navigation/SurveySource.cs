/*
 * Keeps static state for the survey of the shown image asset and that asset's position among the
 * survey's photographic assets. SetSurveyAsync clears, re-indexes or loads the survey.
 * SurveyChanged fires when the survey is replaced or cleared, and ActiveImageChanged whenever the
 * index moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation
{
    public static partial class SurveySource
    {
        /// <summary>
        /// Lets only one SetSurveyAsync run at a time, so an awaited load cannot interleave with
        /// another call and pair one survey's id with another's assets.
        /// </summary>
        readonly static System.Threading.SemaphoreSlim semaphore = new(1, 1);

        public static int AssetIndex { get; set; }
        public static SurveyId SurveyId { get; set; }
        public static List<Asset>? SurveyAssets { get; set; }

        static int assetIndex;

        public static event EventHandler<EventArgs>? SurveyChanged;
        public static event EventHandler<AssetId?>? ActiveImageChanged;

        public static async Task SetSurveyAsync(Asset? asset)
        {
            await semaphore.WaitAsync();
            try
            {
                if (asset?.IsImageAsset != true || asset?.SurveyId == null)
                {
                    // This raises SurveyChanged on every such call, even when nothing was loaded.
                    ClearSurvey();
                    return;
                }
                else if (asset.SurveyId == SurveyId && SurveyAssets?.Any() == true)
                {
                    // Same survey already loaded, so there is no reload and no SurveyChanged; only
                    // the index may move.
                    UpdateIndex(asset);
                    return;
                }

                var surveyAssets = (await asset.GetPhotographicAssetsInSurvey()).ToList();

                SurveyId = asset.SurveyId.Value;
                SurveyAssets = surveyAssets;

                UpdateIndex(asset);

                RaiseSurveyChanged();
            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        /// Null when no survey is loaded or AssetIndex is past the end.
        /// </summary>
        public static AssetId? AssetId => SurveyAssets?.ElementAtOrDefault(AssetIndex)?.AssetId;

        /// <summary>
        /// Forgets the survey shown.
        /// </summary>
        static void ClearSurvey()
        {
            SurveyId = default;
            SurveyAssets = null;
            AssetIndex = 0;
            RaiseSurveyChanged();
        }

        /// <summary>
        /// Points the index at the asset, and tells the listeners when it moved.
        /// </summary>
        static void UpdateIndex(Asset asset)
        {
            var index = SurveyAssets?.FindIndex(a => a.AssetId == asset.AssetId) ?? -1;
            // An asset not in the list leaves the index unchanged. An unchanged index raises
            // nothing, so a reload that keeps index 0 fires no ActiveImageChanged.
            if (index < 0 || index == AssetIndex)
                return;

            AssetIndex = index;
            ActiveImageChanged?.Invoke(null, asset.AssetId);
        }

        static void RaiseSurveyChanged() => SurveyChanged?.Invoke(null, EventArgs.Empty);
    }
}
