/*
 * Creates a text label mesh through the ThreeCS Mesh base, registering it with its text, size,
 * colours, alignment, font, margin, layer and identifier.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop
{
    public partial class LabelMesh : Mesh
    {
        public static async Task<LabelMesh?> CreateAsync(Three three, int width, int height, string text, double fontSize, string colour, string backgroundColour, string textAlign, string verticalAlign, string font, int marginTop, int layer, object identifier)
        {
            LabelMesh m = new(three);
            // Text and font size go first, ahead of width and height, unlike the parameter order.
            await m.RegisterAsync(text, fontSize, width, height, colour, backgroundColour, textAlign, verticalAlign, font, marginTop, layer, identifier);
            return m;
        }
    }

    public partial class LabelMesh(Three three) : Mesh(three) { }
}
