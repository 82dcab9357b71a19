/*
 * Project group access kinds; None is the zero default, unlike ReadWrite and Read.
 */
namespace WELSAVEL.R2S.Core.DataTransfer.Constants
{
    public enum ProjectGroupType
    {
        None,
        ReadWrite,
        Read
    }
}
