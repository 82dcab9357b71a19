using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.DataTransfer.MyAccount;

/// <summary>
/// The logged in user's own account.
/// </summary>
[DataContract]
public class MyAccountView
{
    [DataMember(EmitDefaultValue = false)]
    public string UserName { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string EmailAddress { get; set; }

    /// <summary>
    /// Gets or sets the details the user may edit.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public EditDto FormFields { get; set; }

    [DataContract]
    public class EditDto
    {
        [DataMember(EmitDefaultValue = false)]
        public string FullName { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string JobTitle { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Company { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public JobFieldId JobFieldId { get; set; }
    }
}
