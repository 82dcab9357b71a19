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
    [TypeConverter(typeof(TagClassIdTypeConverter))]
    [JsonConverter(typeof(TagClassIdSystemTextJsonConverter))]
    public readonly partial struct TagClassId
        : IId,
          ISpanFormattable, IFormattable, IParsable<TagClassId>, ISpanParsable<TagClassId>, IUtf8SpanParsable<TagClassId>, IUtf8SpanFormattable, IComparable<TagClassId>, IEquatable<TagClassId>
          
    {
        
        private readonly int _value;
        
        public static readonly TagClassId Empty = default;
        
        public int Value { get { return _value; } }
    }
}
