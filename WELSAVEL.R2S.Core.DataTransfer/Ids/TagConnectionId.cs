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
    [TypeConverter(typeof(TagConnectionIdTypeConverter))]
    [JsonConverter(typeof(TagConnectionIdSystemTextJsonConverter))]
    public readonly partial struct TagConnectionId
        : IId,
          ISpanFormattable, IFormattable, IParsable<TagConnectionId>, ISpanParsable<TagConnectionId>, IUtf8SpanParsable<TagConnectionId>, IUtf8SpanFormattable, IComparable<TagConnectionId>, IEquatable<TagConnectionId>
          
    {
        
        private readonly int _value;
        
        public static readonly TagConnectionId Empty = default;
        
        public int Value { get { return _value; } }
    }
}
