/*
 * Lists, deletes and renames dataset icons, each picked by its file or resource name.
 */
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.WebServiceContracts.Services;

public interface IDatasetIconsAdminService
{
    Task<IList<DatasetIconDto>> GetAllIcons();

    Task DeleteIcon(string fileName);

    Task EditIcon(string oldResourceName, string newResourceName);
}
