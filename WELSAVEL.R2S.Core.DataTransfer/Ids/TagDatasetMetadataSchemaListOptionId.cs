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
    [TypeConverter(typeof(TagDatasetMetadataSchemaListOptionIdTypeConverter))]
    [JsonConverter(typeof(TagDatasetMetadataSchemaListOptionIdSystemTextJsonConverter))]
    public readonly partial struct TagDatasetMetadataSchemaListOptionId
        : IId,
          ISpanFormattable, IFormattable, IParsable<TagDatasetMetadataSchemaListOptionId>, ISpanParsable<TagDatasetMetadataSchemaListOptionId>, IUtf8SpanParsable<TagDatasetMetadataSchemaListOptionId>, IUtf8SpanFormattable, IComparable<TagDatasetMetadataSchemaListOptionId>, IEquatable<TagDatasetMetadataSchemaListOptionId>
          
    {
        
        private readonly int _value;
        
        public static readonly TagDatasetMetadataSchemaListOptionId Empty = default;
        
        public int Value { get { return _value; } }
    }
}
