/*
 * Hotspot constructors; the parameterless one leaves projectContext null, unlike the other.
 */
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model;

public partial class Hotspot
{
    public Hotspot()
    {
    }

    public Hotspot(IProjectContext projectContext)
    {
        this.projectContext = projectContext;
    }
}
