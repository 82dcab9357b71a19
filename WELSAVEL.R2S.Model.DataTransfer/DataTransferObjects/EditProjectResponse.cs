/*
 * Wraps a single Guid, the project's resource id, as a response object.
 */
using System;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

public class EditProjectResponse
{
    public Guid ProjectResourceId { get; set; }
}
