/*
 * Attribute allowed once per target of any kind, holding a description alongside a resource key
 * and resource manager.
 */
namespace WELSAVEL.R2S.Core.DataTransfer;

using WELSAVEL.R2S.Core.DataTransfer.Localisation;

using System;
using System.ComponentModel;
using System.Resources;

[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
public partial class LocalisedDescriptionAttribute : Attribute
{
    private readonly string resourceKey;
    private readonly ResourceManager resourceManager;

    public string Description { get; }
}
