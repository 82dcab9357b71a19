/*
 * Base for data-contract objects that raises property-change notifications and reports validation
 * errors through INotifyDataErrorInfo, and carries a row version.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Codify.Common.Utility;
using Codify.Common.Validation;

namespace WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects
{
    [DataContract]
    public partial class DataTransferObjectBase : NotifyPropertyChangedBase, INotifyDataErrorInfo
    {
        private byte[] rowVersion;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Raises ErrorsChanged once for each validation rule, naming that rule's property, and
        /// enumerates no rules when nobody is subscribed.
        /// </summary>
        protected void OnAllErrorsChanged()
        {
            if (ErrorsChanged != null)
            {
                foreach (IValidationRule validationRule in this.GetValidationRules())
                {
                    OnErrorsChanged(new DataErrorsChangedEventArgs(validationRule.PropertyName));
                }
            }
        }

        /// <summary>
        /// True once GetErrors yields at least one error, and re-evaluated on every read.
        /// </summary>
        public bool HasErrors
        {
            get { return this.GetErrors().Any(); }
        }

        /// <summary>
        /// EmitDefaultValue false leaves RowVersion out of the payload while it is null.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public byte[] RowVersion
        {
            get { return rowVersion; }
            set { rowVersion = value; }
        }
    }
}
