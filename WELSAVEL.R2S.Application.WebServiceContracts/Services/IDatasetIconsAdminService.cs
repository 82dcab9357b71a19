namespace WELSAVEL.R2S.Application.WebServiceContracts.Services;

public interface IDatasetIconsAdminService
{
    Task DeleteIcon(string fileName);

    Task EditIcon(string oldResourceName, string newResourceName);
}
