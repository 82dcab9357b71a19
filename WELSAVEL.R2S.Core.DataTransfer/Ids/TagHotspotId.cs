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
    [TypeConverter(typeof(TagHotspotIdTypeConverter))]
    [JsonConverter(typeof(TagHotspotIdSystemTextJsonConverter))]
    public readonly partial struct TagHotspotId
        : IId,
          ISpanFormattable, IFormattable, IParsable<TagHotspotId>, ISpanParsable<TagHotspotId>, IUtf8SpanParsable<TagHotspotId>, IUtf8SpanFormattable, IComparable<TagHotspotId>, IEquatable<TagHotspotId>
          
    {
        
        private readonly int _value;
        
        public static readonly TagHotspotId Empty = default;
        
        public int Value { get { return _value; } }
    }
}
