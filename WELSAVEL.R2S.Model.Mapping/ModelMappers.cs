namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// The mappers that other mappers share.
/// </summary>
public class ModelMappers
{
    public MetadataFilterMapper MetadataFilterMapper { get; } = new MetadataFilterMapper();
}
