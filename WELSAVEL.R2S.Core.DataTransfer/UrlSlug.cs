/*
 * Serializable holder of a slug string, exposed through read-only Value.
 */
namespace WELSAVEL.R2S.Core.DataTransfer;

using WELSAVEL.R2S.Core.DataTransfer.Localisation;

using System;

[Serializable]
public partial class UrlSlug
{
    private string urlSlug;

    public string Value { get; }
}
