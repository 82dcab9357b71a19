/*
 * Reads asset classes: all of them, the active ones as datasets, and lookups keyed by class id,
 * either for all classes or for one CLR type.
 */
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Source;

public interface IAssetClassSource
{
    Task<IList<AssetClass>> FindAll();
    Task<IList<AssetClassDataset>> GetAllActive();
    Task<IList<LookupDto<AssetClassId>>> GetAllLookups();
    Task<IList<LookupDto<AssetClassId>>> GetLookupsForAssetType(Type clrType);
}
