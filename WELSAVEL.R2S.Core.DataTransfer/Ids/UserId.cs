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
    [TypeConverter(typeof(UserIdTypeConverter))]
    [JsonConverter(typeof(UserIdSystemTextJsonConverter))]
    public readonly partial struct UserId
        : IId,
          ISpanFormattable, IFormattable, IParsable<UserId>, ISpanParsable<UserId>, IUtf8SpanParsable<UserId>, IUtf8SpanFormattable, IComparable<UserId>, IEquatable<UserId>
          
    {
        
        private readonly int _value;
        
        public static readonly UserId Empty = default;
        
        public int Value { get { return _value; } }
    }
}
