/*
 * Text panel styles with EnumMember serialization values; Info shares Information's value.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model.Client.Components.TextPanel;

public enum TextPanelType
{
    [EnumMember(Value = "")] None,
    [EnumMember(Value = "warning")] Warning,
    [EnumMember(Value = "information")] Information,
    Info = Information,
}
