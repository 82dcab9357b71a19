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
    [TypeConverter(typeof(TagIdTypeConverter))]
    [JsonConverter(typeof(TagIdSystemTextJsonConverter))]
    public readonly partial struct TagId
        : IId,
          ISpanFormattable, IFormattable, IParsable<TagId>, ISpanParsable<TagId>, IUtf8SpanParsable<TagId>, IUtf8SpanFormattable, IComparable<TagId>, IEquatable<TagId>
          
    {
        
        private readonly int _value;
        
        public static readonly TagId Empty = default;
        
        public int Value { get { return _value; } }
    }
}
