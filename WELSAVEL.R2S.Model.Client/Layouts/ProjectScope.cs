using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace WELSAVEL.R2S.Model.Client.Layouts;

/// <summary>
/// The parts of a project's menu and the permission each needs.
/// </summary>
public static class ProjectScope
{
    public static class Integrate
    {
        /// <summary>
        /// Declared const so they can serve as attribute arguments and case labels.
        /// </summary>
        public const Permission Permission = WELSAVEL.R2S.Core.DataTransfer.Security.Permission.ManageTagDatasets;
    }

    public static class BusinessModel
    {
        public const Permission Permission = WELSAVEL.R2S.Core.DataTransfer.Security.Permission.ManageAssets;
    }
}
