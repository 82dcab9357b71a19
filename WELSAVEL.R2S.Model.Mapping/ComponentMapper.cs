/*
 * Copies component and component file settings DTOs into existing model objects in place.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.DataTransfer.WebApi;

namespace WELSAVEL.R2S.Model.Mapping;

public class ComponentMapper
{
    public void CopyToModelItem(ComponentDto dto, Component component)
    {
        // A DTO ID with no value gives a null ComponentId rather than a default one.
        component.ComponentId = dto.ComponentId.HasValue ? new ComponentId(dto.ComponentId.Value) : null;
        component.ResourceId = dto.ResourceId;
        component.Name = dto.Name;
        component.FileName = dto.FileName;
        component.Format = dto.Format;
        // Position, orientation and scale each stay null when the DTO omits them.
        component.Position = dto.Position?.ToVector3D();
        component.Orientation = dto.Orientation?.ToVector3D();
        component.Scale = dto.Scale?.ToVector3D();
        component.BoundingBoxId = dto.BoundingBoxId;
        component.UploadedUtc = dto.UploadedUtc;
        // Existing items are kept; an empty list is created only when the model has none, so Items
        // is never null afterwards.
        component.Items ??= [];
    }

    public void CopyToModelItemSettings(ComponentFileSettingsDto dto, ComponentFileSettings settings)
    {
        settings.MaximumFileSizeInBytes = dto.MaximumFileSizeInBytes;
        settings.SupportedFileExtensions = dto.SupportedFileExtensions;
    }
}
