/*
 * Loads each project's asset classes once, keeps them by project, and fills a map from asset class
 * id to icon resource name. Loads run one at a time behind a single-slot semaphore, and a project
 * already recorded as loaded is skipped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;

namespace WELSAVEL.R2S.Model.Client;

public partial class ProjectAssetClassIconCache
{
    /// <summary>
    /// An initial count of one lets only one load run at a time; the finally block releases it even
    /// when fetching throws.
    /// </summary>
    private readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1);
    private readonly HashSet<ProjectId> loadedProjectIds = new();
    private IDictionary<AssetClassId, string> iconResourceNamesByAssetClassId;

    public virtual bool IsLoaded { get; private set; }

    public Dictionary<ProjectId, IList<AssetClass>> ProjectAssetClassLookup { get; } = new Dictionary<ProjectId, IList<AssetClass>>();

    public async Task LoadDataAsync(Project currentProject)
    {
        await semaphoreSlim.WaitAsync();
        try
        {
            // Repeat calls for the same project return here without fetching again.
            if (loadedProjectIds.Contains(currentProject.ProjectId)) 
                return;

            var assetClasses = await currentProject.AssetClasses.FindAll();

            ProjectAssetClassLookup.Add(currentProject.ProjectId, assetClasses);
            // Groups ids by icon and then flattens back, so classes 1 and 2 that both use icon "x"
            // give the entries 1 to "x" and 2 to "x".
            var iconsByAssetClass = assetClasses.ToLookup(x =>x.Icon, x => x.AssetClassId);
            foreach (var icon in iconsByAssetClass)
            {
                foreach (var assetClassId in icon)
                {
                    iconResourceNamesByAssetClassId.Add(assetClassId.Value, icon.Key);
                }
            }
            loadedProjectIds.Add(currentProject.ProjectId);

            // Turns true after the first project finishes and is not reset here.
            IsLoaded = true;
        }
        finally
        {
            semaphoreSlim.Release();
        }
    }
}
