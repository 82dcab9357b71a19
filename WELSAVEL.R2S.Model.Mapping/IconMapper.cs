/*
 * Copies an icon DTO's name and file name into an existing icon.
 */
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Mapping;

public class IconMapper
{
    public void CopyToModelItem(IconDto dto, Icon icon)
    {
        icon.Name = dto.Name;
        icon.FileName = dto.FileName;
    }
}
