/*
 * Contract for objects carrying a nullable primary key and a settable byte-array row version.
 */
namespace WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects
{
    public interface IPrimaryKeyAndRowVersion
    {
        int? PrimaryKey { get; }
        byte[] RowVersion { get; set; }
    }
}
