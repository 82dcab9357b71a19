/*
 * Contract for typed ids wrapping an int value with equality and hashing.
 */
namespace WELSAVEL.R2S.Core.DataTransfer.Ids
{
    public interface IId
    {
        int Value { get; }

        bool Equals(object obj);
        int GetHashCode();
    }
}
