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
    [TypeConverter(typeof(SurveyIdTypeConverter))]
    [JsonConverter(typeof(SurveyIdSystemTextJsonConverter))]
    public readonly partial struct SurveyId
        : IId,
          ISpanFormattable, IFormattable, IParsable<SurveyId>, ISpanParsable<SurveyId>, IUtf8SpanParsable<SurveyId>, IUtf8SpanFormattable, IComparable<SurveyId>, IEquatable<SurveyId>
          
    {
        
        private readonly int _value;
        
        public static readonly SurveyId Empty = default;
        
        public int Value { get { return _value; } }
    }
}
