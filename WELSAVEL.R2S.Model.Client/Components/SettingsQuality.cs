/*
 * Quality levels Low, Medium and High (values 0 to 2), plus Custom (3).
 */
namespace WELSAVEL.R2S.Model.Client.Components;

public enum SettingsQuality
{
    Low,
    Medium,
    High,
    Custom
}
