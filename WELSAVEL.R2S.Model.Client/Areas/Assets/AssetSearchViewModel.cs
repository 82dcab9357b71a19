/*
 * A search view model that supplies one page of asset rows for the project's asset grid.
 * SearchCoreAsync overrides the base class's search step. It rebuilds a lookup of the project's
 * asset classes, turns the grid's request into filter parameters for the asset source, and
 * converts each returned asset into a row with CreateRowViewModel.
 */
using System.Collections;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.DataSource;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.Pages;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.Assets
{
    public partial class AssetSearchViewModel : ModelSearchPageViewModelBase<AssetRowViewModel>
    {
        /// <summary>
        /// Rebuilt on every search and keyed by AssetClassId?, so a nullable class id can be used
        /// to look up an entry directly.
        /// </summary>
        private IDictionary<AssetClassId?, LookupDto<AssetClassId>> assetClassLookup;

        private Project project;

        private IPermissionChecker permissions;

        public IAssetSource Assets
        {
            get;
            set;
        }

        public bool CanEdit { get; }

        public Project Project
        {
            get;
            set;
        }

        protected override async Task<PagedCollection<AssetRowViewModel>> SearchCoreAsync(DataSourceRequest request)
        {
            // This runs before the asset query, so the lookup already holds the current classes
            // when rows are built. ToDictionary throws if two lookups share the same Id.
            assetClassLookup = (await Project.AssetClasses.GetAllLookups())
                .ToDictionary(al => (AssetClassId?)al.Id);
            // ToFilterParameters carries the grid's paging, sorting and filtering into the asset
            // query. Transform keeps the page shape and maps each item to a row.
            return (await (Assets.FindAll(request.ToFilterParameters<AssetRowViewModel>())))
                .Transform<AssetRowViewModel>(CreateRowViewModel);
        }
    }
}
