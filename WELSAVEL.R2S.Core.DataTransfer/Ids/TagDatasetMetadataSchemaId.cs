using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace WELSAVEL.R2S.Core.DataTransfer.Ids
{
    [Serializable]
    [GeneratedCode("StronglyTypedId", "1.0.0-beta08")]
    [TypeConverter(typeof(TagDatasetMetadataSchemaIdTypeConverter))]
    [JsonConverter(typeof(TagDatasetMetadataSchemaIdSystemTextJsonConverter))]
    public readonly partial struct TagDatasetMetadataSchemaId
        : IId,
          ISpanFormattable, IFormattable, IParsable<TagDatasetMetadataSchemaId>, ISpanParsable<TagDatasetMetadataSchemaId>, IUtf8SpanParsable<TagDatasetMetadataSchemaId>, IUtf8SpanFormattable, IComparable<TagDatasetMetadataSchemaId>, IEquatable<TagDatasetMetadataSchemaId>
          
    {
        
        private readonly int _value;
        
        public static readonly TagDatasetMetadataSchemaId Empty = default;
        
        public int Value { get { return _value; } }
    }
}
