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
    [TypeConverter(typeof(TranslationLineIdTypeConverter))]
    [JsonConverter(typeof(TranslationLineIdSystemTextJsonConverter))]
    public readonly partial struct TranslationLineId
        : IId,
          ISpanFormattable, IFormattable, IParsable<TranslationLineId>, ISpanParsable<TranslationLineId>, IUtf8SpanParsable<TranslationLineId>, IUtf8SpanFormattable, IComparable<TranslationLineId>, IEquatable<TranslationLineId>
          
    {
        
        private readonly int _value;
        
        public static readonly TranslationLineId Empty = default;
        
        public int Value { get { return _value; } }
    }
}
