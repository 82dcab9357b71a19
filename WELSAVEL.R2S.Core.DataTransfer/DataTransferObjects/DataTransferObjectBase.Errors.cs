/*
 * Reports the validation errors of one property through ValidationUtility, and raises
 * ErrorsChanged to anyone who has subscribed.
 */
using System.Collections;
using System.ComponentModel;
using Codify.Common.Validation;

namespace WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects
{
    public partial class DataTransferObjectBase
    {
        public IEnumerable GetErrors(string propertyName)
        {
            return ValidationUtility.GetErrors(this, propertyName);
        }

        protected virtual void OnErrorsChanged(DataErrorsChangedEventArgs e)
        {
            // With no subscribers this does nothing.
            ErrorsChanged?.Invoke(this, e);
        }
    }
}
