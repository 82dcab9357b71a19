/*
 * Turns the survey held in SurveySource into gallery entries. Render makes one Image per survey
 * asset, in list order, then raises ImageGalleryChanged so listeners can redraw.
 */
using System;
using System.Collections.Generic;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation
{
    public partial class SurveyImageSource : IImageGallerySource
    {
        public List<Image> Images { get; set; }

        public event EventHandler<EventArgs>? ImageGalleryChanged;
        public event EventHandler<AssetId?>? ActiveImageChanged;

        void Render()
        {
            Images = [];

            // The same index becomes GalleryIndex and is passed to the IsActive and OnClick
            // generators. It therefore matches the asset's position in SurveyAssets.
            int index = 0;

            // For example, the third asset gets index 2 and the id "image-" followed by its
            // AssetId.
            foreach (var asset in SurveySource.SurveyAssets)
            {
                Image image = new()
                {
                    GetImageData = GenerateImageRequested(asset),
                    IsActive = GenerateIsActive(index),
                    OnClick = GenerateOnClick(index),
                    Id = $"image-{asset.AssetId}",
                    GalleryIndex = index,
                };

                Images.Add(image);
                index++;
            }

            ImageGalleryChanged?.Invoke(this, EventArgs.Empty);
        }

        public NavigationManager NavigationManager { get; set; }
    }
}
