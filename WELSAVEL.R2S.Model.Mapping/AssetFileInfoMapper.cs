/*
 * Fills an existing AssetFileInfo from a DTO in place rather than returning a new object. It
 * converts the DTO's format and entry-type enums to the model's enums through their integer
 * values, and rebuilds the internal file list.
 */
using System.Linq;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Maps the description of an asset's files (its tile pyramid and other entries).
/// </summary>
public class AssetFileInfoMapper
{
    public void CopyToModelItem(AssetFileInfoDto dto, AssetFileInfo info)
    {
        // The int cast maps by numeric value, so both enums must keep matching numbers; a number
        // with no match passes through as an undefined enum value.
        info.ThumbnailFormat = (ImageFileFormat)(int)dto.ThumbnailFormat;
        info.FullSizeFormat = (ImageFileFormat)(int)dto.FullSizeFormat;
        info.TileBaseHeight = dto.TileBaseHeight;
        info.TileBaseWidth = dto.TileBaseWidth;
        info.FullHeight = dto.FullHeight;
        info.FullWidth = dto.FullWidth;
        info.NumberOfSubAssets = dto.NumberOfSubAssets;
        // A null file list leaves the model's list null, not empty; each entry, image dimensions
        // included, is copied into new model objects.
        info.InternalFiles = dto.InternalFiles?
            .Select(file => new InternalFileInfo
            {
                SubAssetIndex = file.SubAssetIndex,
                Level = file.Level,
                FaceNumber = file.FaceNumber,
                YIndex = file.YIndex,
                XIndex = file.XIndex,
                FileName = file.FileName,
                ImageDimensions = file.ImageDimensions == null
                    ? null
                    : new Assets.Dimension2D { Width = file.ImageDimensions.Width, Height = file.ImageDimensions.Height },
                EntryType = (AssetFileEntryType)(int)file.EntryType,
                FileSizeInBytes = file.FileSizeInBytes,
            })
            .ToList();
        info.AdditionalInformation = dto.AdditionalInformation;
        info.TotalFileSizeInBytes = dto.TotalFileSizeInBytes;
    }
}
