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
    [TypeConverter(typeof(TagClassTagIdTypeConverter))]
    [JsonConverter(typeof(TagClassTagIdSystemTextJsonConverter))]
    public readonly partial struct TagClassTagId
        : IId,
          ISpanFormattable, IFormattable, IParsable<TagClassTagId>, ISpanParsable<TagClassTagId>, IUtf8SpanParsable<TagClassTagId>, IUtf8SpanFormattable, IComparable<TagClassTagId>, IEquatable<TagClassTagId>
          
    {
        
        private readonly int _value;
        
        public static readonly TagClassTagId Empty = default;
        
        public int Value { get { return _value; } }
    }
}
