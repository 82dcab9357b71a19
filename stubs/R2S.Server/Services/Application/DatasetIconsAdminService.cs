// Stand-in for the R2S backend: the icons tag datasets can show, as SVG files: listed, renamed and deleted through the
// contract, uploaded and read as plain HTTP (DatasetIconFiles).
using System.Text.RegularExpressions;
using Codify.Common.WebServices;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace R2S.Server.Services.Application;

public class DatasetIconsAdminService(InMemoryStore store, ApplicationStore applicationStore, ModelStore modelStore, UserSession session) : IDatasetIconsAdminService
{
    /// <summary>
    /// The largest icon file taken, as the client's MaxDatasetIconFileSize.
    /// </summary>
    public const int MaxFileSize = 1048576;

    public static readonly Regex NamePattern = new(@"^[\w\-]{1,100}$");

    public Task<IList<DatasetIconDto>> GetAllIcons()
    {
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ManageDatasetIcons);
            lock (modelStore)
            {
                IList<DatasetIconDto> icons = applicationStore.DatasetIcons
                    .OrderBy(icon => icon.Name, StringComparer.OrdinalIgnoreCase)
                    .Select(icon => new DatasetIconDto
                    {
                        Name = icon.Name,
                        FileName = icon.FileName,
                        CreatedDateTimeUtc = icon.CreatedUtc,
                        InUseProjectTitles = modelStore.TagDatasets
                            .Where(dataset => string.Equals(dataset.Dataset.Icon, icon.Name, StringComparison.OrdinalIgnoreCase))
                            .Select(dataset => modelStore.Projects.FirstOrDefault(project => project.ProjectId == dataset.Dataset.ProjectId)?.Project.Title)
                            .Where(title => title != null)
                            .Distinct()
                            .ToList(),
                    })
                    .ToList();
                return Task.FromResult(icons);
            }
        }
    }

    public Task DeleteIcon(string fileName)
    {
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ManageDatasetIcons);
            DatasetIconRecord icon = applicationStore.DatasetIcons.SingleOrDefault(i => string.Equals(i.FileName, fileName, StringComparison.OrdinalIgnoreCase))
                ?? throw new FaultException("The icon does not exist.");
            applicationStore.DatasetIcons.Remove(icon);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Renames the icon; when an icon has the new name already (uploaded to replace this one), this one is removed.
    /// </summary>
    public Task EditIcon(string oldResourceName, string newResourceName)
    {
        CheckName(newResourceName);
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ManageDatasetIcons);
            DatasetIconRecord icon = FindByName(oldResourceName) ?? throw new FaultException("The icon does not exist.");
            if (FindByName(newResourceName) is { } replacement && replacement != icon)
                applicationStore.DatasetIcons.Remove(icon);
            else
                icon.Name = newResourceName;
        }

        return Task.CompletedTask;
    }

    public static void CheckName(string name)
    {
        if (name == null || !NamePattern.IsMatch(name))
            throw new FaultException("An icon name has 1 to 100 letters, digits, '_' or '-'.");
    }

    private DatasetIconRecord FindByName(string name)
    {
        return applicationStore.DatasetIcons.SingleOrDefault(icon => string.Equals(icon.Name, name, StringComparison.OrdinalIgnoreCase));
    }
}
