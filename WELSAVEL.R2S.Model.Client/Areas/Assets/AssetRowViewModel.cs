/*
 * Holds the display-ready strings for one asset row in a list. Its properties are get-only, so
 * they are fixed once the row is built. Several carry DataFilterMember, which pairs a displayed
 * column with a filter member name that can differ from the property name, such as
 * LastUpdatedLocal with "LastUpdatedUtc".
 */
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using System;
using System.Collections.Generic;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Client.Areas.Assets
{
    public partial class AssetRowViewModel
    {
        private readonly Project project;
        private readonly Asset item;
        private readonly string assetTypeDescription;
        private readonly IDictionary<AssetClassId?, LookupDto<AssetClassId>> assetClassLookup;

        [DataFilterMember("Name")]
        public string DisplayName { get; }

        public string Url { get; }

        public string EditUrl { get; }

        [DataFilterMember("CustomFilter_Asset_AssetClass")]
        public string Class { get; }

        public string AssetTypeDescription { get; }

        [DataFilterMember("LastUpdatedUtc")]
        public string LastUpdatedLocal { get; }

        [DataFilterMember("X")]
        public string PositionX { get; }

        [DataFilterMember("Y")]
        public string PositionY { get; }

        [DataFilterMember("Z")]
        public string PositionZ { get; }

        /// <summary>
        /// Static, so one lookup keyed by Type is shared by every row; its initializer adds no
        /// entries.
        /// </summary>
        private static readonly Dictionary<Type, string> assetTypeDescriptionsByType = new Dictionary<Type, string>
        {
        };
    }
}
