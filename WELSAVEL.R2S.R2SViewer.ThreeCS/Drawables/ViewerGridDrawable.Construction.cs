/*
 * Stores the grid's Three, layer, column and row counts, height and width; the grid colour is
 * always R2SColours.Gray70 here and cannot be passed in.
 */
using WELSAVEL.R2S.R2SViewer.Core;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class ViewerGridDrawable
{
    private ViewerGridDrawable(Three three, Layer layer, int columns, int rows, float height, float width)
    {
        this.three = three;
        this.layer = layer;
        this.columns = columns;
        this.rows = rows;
        this.height = height;
        this.width = width;
        gridColor = R2SColours.Gray70;
    }
}
