/*
 * Holds shared integer constants; ONE_MB is 1024 × 1024 = 1,048,576.
 */
namespace WELSAVEL.R2S.Model.Tags
{
    public static class IntegerConstants
    {
        public const int ONE_MB = 1024 * 1024;
    }
}
