/*
 * Builds the plan details, keeping the given project context in its context field.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public partial class AssetPlanDetails
    {
        public AssetPlanDetails(IProjectContext context)
        {
            this.context = context;
        }
    }
}
