/*
 * Wraps a dataset icon transfer object in a record that exposes its name, file name, creation
 * time, using project titles and flags as read-only forwarding properties.
 */
using System;
using System.Collections.Generic;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.DatasetIcons;

public record DatasetIconOverviewViewModel(DatasetIconDto dto)
{
    /// <summary>
    /// Using the parameter's name here keeps the record from generating a public dto property.
    /// </summary>
    private readonly DatasetIconDto dto = dto;
    public string Name => dto.Name;
    public string FileName => dto.FileName;
    public DateTime CreatedDateTimeUtc => dto.CreatedDateTimeUtc;
    public IList<string> InUseProjectTitles => dto.InUseProjectTitles;
    public bool IsSystem => dto.IsSystem;
    public bool IsReadOnly => dto.IsReadOnly;
}
