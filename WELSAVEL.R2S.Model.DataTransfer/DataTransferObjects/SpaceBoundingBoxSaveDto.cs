/*
 * Holds a space's bounding box as Min and Max vectors, keyed by space id.
 */
using System;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

public class SpaceBoundingBoxSaveDto
{
    public Guid SpaceId { get; set; }
    
    public Vector3Dto Min { get; set; }
    
    public Vector3Dto Max { get; set; }
}
