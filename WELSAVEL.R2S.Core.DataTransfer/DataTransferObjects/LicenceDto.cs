/*
 * Carries licence details as a data contract: an optional expiry date, a name and a host name.
 * Every member is emitted, so a null ExpiryDate is sent as an explicit null.
 */
using System;
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects
{
    [DataContract]
    public class LicenceDto
    {
        private DateTime? expiryDate;
        private string name;
        private string hostname;

        [DataMember]
        public DateTime? ExpiryDate
        {
            get { return expiryDate; }
            set { expiryDate = value; }
        }

        [DataMember]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [DataMember]
        public string Hostname
        {
            get { return hostname; }
            set { hostname = value; }
        }
    }
}
