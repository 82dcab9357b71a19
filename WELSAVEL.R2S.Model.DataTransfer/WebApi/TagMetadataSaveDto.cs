/*
 * Carries one tag's metadata values for saving, grouped into one list per value type, each list
 * holding MetadataDto entries of that type.
 */
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

/// <summary>
/// Represents a DTO with dynamic metadata dictionaries.
/// </summary>
public class TagMetadataSaveDto
{
    public Guid TagId { get; set; }

    /// <summary>
    /// The null! initialisers leave every list null until a caller or deserializer assigns it.
    /// </summary>
    public IList<MetadataDto<bool?>> BooleanMetadatas { get; set; } = null!;

    public IList<MetadataDto<DateTime?>> DateTimeMetadatas { get; set; } = null!;

    public IList<MetadataDto<decimal?>> DecimalMetadatas { get; set; } = null!;

    public IList<MetadataDto<int?>> IntegerMetadatas { get; set; } = null!;

    public IList<MetadataDto<string>> StringMetadatas { get; set; } = null!;

    /// <summary>
    /// List-type metadata carries a list of Guids per entry rather than a single value.
    /// </summary>
    public IList<MetadataDto<IList<Guid>>> ListMetadatas { get; set; } = null!;
}
