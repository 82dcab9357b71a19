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
    [TypeConverter(typeof(SurveyGroupIdTypeConverter))]
    [JsonConverter(typeof(SurveyGroupIdSystemTextJsonConverter))]
    public readonly partial struct SurveyGroupId
        : IId,
          ISpanFormattable, IFormattable, IParsable<SurveyGroupId>, ISpanParsable<SurveyGroupId>, IUtf8SpanParsable<SurveyGroupId>, IUtf8SpanFormattable, IComparable<SurveyGroupId>, IEquatable<SurveyGroupId>
          
    {
        
        private readonly int _value;
        
        public static readonly SurveyGroupId Empty = default;
        
        public int Value { get { return _value; } }
    }
}
