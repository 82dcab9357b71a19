/*
 * Returns an upload's resource id together with its UTC expiry time.
 */
using System;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

public class ComponentUploadResponseDto
{
    public Guid ResourceId { get; set; }
    public DateTime ExpiresUtc { get; set; }
}
