/*
 * Wraps a single Guid resource id as a response object.
 */
using System;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

public class EditSpaceResponse
{
    public Guid ResourceId { get; set; }
}
