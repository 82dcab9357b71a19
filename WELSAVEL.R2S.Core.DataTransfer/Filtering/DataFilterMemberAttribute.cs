/*
 * Attribute for properties that records a member name, read back through MemberName. The name is
 * stored exactly as given, null included.
 */
using System;

namespace WELSAVEL.R2S.Core.DataTransfer.Filtering
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DataFilterMemberAttribute :
        Attribute
    {
        private readonly string memberName;

        public DataFilterMemberAttribute(string memberName)
        {
            this.memberName = memberName;
        }

        public string MemberName
        {
            get { return memberName; }
        } 
    }
}
