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
    [TypeConverter(typeof(TagMetadataIdTypeConverter))]
    [JsonConverter(typeof(TagMetadataIdSystemTextJsonConverter))]
    public readonly partial struct TagMetadataId
        : IId,
          ISpanFormattable, IFormattable, IParsable<TagMetadataId>, ISpanParsable<TagMetadataId>, IUtf8SpanParsable<TagMetadataId>, IUtf8SpanFormattable, IComparable<TagMetadataId>, IEquatable<TagMetadataId>
          
    {
        
        private readonly int _value;
        
        public static readonly TagMetadataId Empty = default;
        
        public int Value { get { return _value; } }
    }
}
