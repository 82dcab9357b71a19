/*
 * Holds the metadata list shown by the asset metadata viewer, and creates its data source and
 * mapper lazily on first read. Reading Mapper first reads AssetMetadataSource, so it also creates
 * the default source if none was assigned. LoadMetadataAsync replaces the whole list with the
 * asset's metadata. The model never reports changes and never allows saving.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Assets.Metadata;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Client.Components.AssetMetadataViewer;

public class AssetMetadataViewModel : ViewModelBase
{
    private static string brTag;

    private AssetMetadataMapper mapper;

    public AssetMetadataMapper Mapper
    {
        get
        {
            if (mapper == null)
            {
                // The source's mapper is cast to HybridMapperAdapter and the entry under the key
                // AssetMetadataMapper is taken; the result is cached in the field.
                mapper = (AssetMetadataMapper)(AssetMetadataSource.Mapper as HybridMapperAdapter)["AssetMetadataMapper"];
            }

            return mapper;
        }
        private set
        {
            mapper = value;
        }
    }

    private IAssetMetadataSource assetMetadataSource;

    public IAssetMetadataSource AssetMetadataSource
    {
        get
        {
            if (assetMetadataSource == null)
            {
                // A source assigned through the setter beforehand is used instead of this default.
                assetMetadataSource = new ClientAssetMetadataSource();
            }

            return assetMetadataSource;
        }
        set
        {
            assetMetadataSource = value;
        }
    }

    private IList<AssetMetadata> metadata;

    public IList<AssetMetadata> Metadata
    {
        get
        {
            return metadata;
        }
        set
        {
            metadata = value;
        }
    }

    #region Overrides of ViewModelBase

    public override bool HasChanges
    {
        get { return false; }
    }

    public override bool CanSave
    {
        get { return false; }
    }

    #region Metadata

    /// <summary>
    /// Swaps in the asset's list as a whole rather than merging it into the current one.
    /// </summary>
    public async Task LoadMetadataAsync(Assets.Asset asset)
    {
        Metadata = await asset.GetMetadata();
    }

    #endregion

    #endregion
}
