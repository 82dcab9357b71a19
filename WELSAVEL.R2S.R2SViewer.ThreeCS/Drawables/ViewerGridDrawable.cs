/*
 * Builds a flat grid of unit-spaced lines on the y = 0 plane and handles it in a three.js scene as
 * one object. CreateAsync makes the shared material, then CreateGrid turns each point pair from
 * GetGridLineVectors into a Line on the given layer. Each Line goes under a single parent
 * Object3D, which the scene methods add or remove as a whole.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class ViewerGridDrawable : IDrawable
{
    #region Fields

    private readonly int gridColor;
    private readonly float drawDistance;

    private readonly Three three;
    private readonly Layer layer;

    private readonly float height;
    private readonly float width;

    private readonly int columns;
    private readonly int rows;

    private LineBasicMaterial gridMaterial;
    private Object3D grid;

    #endregion

    #region Constructors

    public static async Task<ViewerGridDrawable> CreateAsync(Three three, Layer layer, int columns, int rows, float height, float width)
    {
        ViewerGridDrawable viewerGridDrawable = new ViewerGridDrawable(three, layer, columns, rows, height, width);

        // The material must exist before CreateGrid, because every line built in
        // GetLineBetweenPoints reuses this one instance.
        viewerGridDrawable.gridMaterial = await LineBasicMaterial.CreateAsync(three, viewerGridDrawable.gridColor, 3, Blending.Normal, false, false);
        await viewerGridDrawable.CreateGrid();
        return viewerGridDrawable;
    }

    #endregion

    #region Methods

    public async Task AddToThreeScene(Scene targetScene) => await targetScene.Add(grid);

    public async Task RemoveFromThreeScene(Scene scene) => await scene.Remove(grid);

    private async Task CreateGrid()
    {
        grid = await Object3D.CreateAsync(three);
        foreach ((Vector3D point1, Vector3D point2) in GetGridLineVectors())
        {
            Line line = await GetLineBetweenPoints(point1, point2);
            // Puts the line on the given layer, so only cameras with that layer enabled render it.
            line.Layers.Set((int)layer);
            await grid.Add(line);
        }
    }

    private async Task<Line> GetLineBetweenPoints(Vector3D point1, Vector3D point2)
    {
        BufferGeometry positions = await BufferGeometry.CreateAsync(three);
        positions.SetFromPoints(point1, point2);
            
        Line line = await Line.CreateAsync(three, positions, gridMaterial);
        await line.ComputeLineDistances();
        return line;
    }

    private IEnumerable<(Vector3D point1, Vector3D point2)> GetGridLineVectors()
    {
        // Horizontal lines
        for (int i = 0; i <= rows; i++)
        {
            // rows / 2 is integer division, so with rows = 4 the lines sit at z = -2..2, while
            // with rows = 3 they sit at z = -1..2, one unit further on the positive side; columns
            // behave the same on x.
            yield return (new Vector3D(-width / 2, 0, i - rows / 2),
                new Vector3D(width / 2, 0, i - rows / 2));
        }

        // Vertical lines
        for (int i = 0; i <= columns; i++)
        {
            yield return (new Vector3D(i - columns/2, 0, -height / 2),
                new Vector3D(i - columns/2, 0, height / 2));
        }
    }
    #endregion
}
