/*
 * Comparison operators a data filter can apply, from text matching and null or empty tests to
 * ranges and set membership.
 */
namespace WELSAVEL.R2S.Core.DataTransfer.Filtering
{
    public enum DataFilterOperator
    {
        /// <summary>
        /// Contains is the zero default, so an unset operator reads as Contains rather than NotSet.
        /// </summary>
        Contains,
        DoesNotContain,
        EndsWith,
        IsContainedIn,
        IsEmpty,
        IsEqualTo,
        IsGreaterThan,
        IsGreaterThanOrEqualTo,
        IsLessThan,
        IsLessThanOrEqualTo,
        IsNotEmpty,
        IsNotEqualTo,
        IsNotNull,
        IsNotNullOrEmpty,
        IsNull,
        IsNullOrEmpty,
        StartsWith,
        IsBetween,
        HasOneOf,
        HasAllOf,
        NotSet,
    }
}
