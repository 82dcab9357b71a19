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
    [TypeConverter(typeof(TagDatasetIdTypeConverter))]
    [JsonConverter(typeof(TagDatasetIdSystemTextJsonConverter))]
    public readonly partial struct TagDatasetId
        : IId,
          ISpanFormattable, IFormattable, IParsable<TagDatasetId>, ISpanParsable<TagDatasetId>, IUtf8SpanParsable<TagDatasetId>, IUtf8SpanFormattable, IComparable<TagDatasetId>, IEquatable<TagDatasetId>
          
    {
        
        private readonly int _value;
        
        public static readonly TagDatasetId Empty = default;
        
        public int Value { get { return _value; } }
    }
}
