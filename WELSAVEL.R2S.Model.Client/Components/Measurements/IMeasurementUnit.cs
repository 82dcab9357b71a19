/*
 * A unit that formats a measurement as distance text or area text.
 */
namespace WELSAVEL.R2S.Model.Client.Components.Measurements;

interface IMeasurementUnit
{
    public string ToDistanceString();
    public string ToAreaString();
}
