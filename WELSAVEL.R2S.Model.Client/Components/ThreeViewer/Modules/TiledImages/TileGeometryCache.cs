using System.Drawing;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.TiledImages;

/// <summary>
/// Provides reuse of plane geometries for tile rendering.
/// Geometries are cached by tile size and image aspect ratio.
/// </summary>
public class TileGeometryCache(IThree three)
{
    /// <summary>
    /// Float keys match only exact values.
    /// </summary>
    private readonly Dictionary<ValueTuple<float, float, float>, PlaneGeometry> planeGeometryDictionary = new();

    // Semaphore ensures thread-safe access in an async environment.
    private readonly SemaphoreSlim planeBufferSemaphore = new(1, 1);

    /// <summary>
    /// Gets a reference to <see cref="IThree"/>.
    /// </summary>
    public IThree Three => three;

    /// <summary>
    /// Gets the number of existing geometries.
    /// </summary>
    public int Count => planeGeometryDictionary.Count;

    /// <summary>
    /// Requests a reusable plane geometry of the specified size.
    /// Returns an existing geometry if available, otherwise creates and caches a new one.
    /// </summary>
    /// <param name="coverage">The area covered by the tile.</param>
    /// <param name="imageAspectRatio">The aspect ratio of the image.</param>
    public async Task<PlaneGeometry> GetPlaneGeometryAsync(RectangleF coverage, float imageAspectRatio)
    {
        // The lock spans the awaited creation, so concurrent same-key callers share one geometry
        // rather than both creating one and Add throwing.
        await planeBufferSemaphore.WaitAsync();
        try
        {
            // Width stays unscaled in the key; the geometry is width × ratio wide, e.g. 2 × 1.5 =
            // 3.
            var key = (coverage.Width, coverage.Height, imageAspectRatio);
            
            // Return an existing geometry if available.
            if (planeGeometryDictionary.TryGetValue(key, out var geometry))
            {
                return geometry;
            }

            // No suitable geometry found, create a new one.
            var newGeometry = await PlaneGeometry.CreateAsync((ThreeCS.Three)Three, coverage.Width * imageAspectRatio, coverage.Height, 1, 1);

            // Store it before returning (ensures reuse later).
            planeGeometryDictionary.Add(key, newGeometry);

            return newGeometry;
        }
        finally
        {
            // In finally, so a failing CreateAsync caches nothing and still frees the lock.
            planeBufferSemaphore.Release();
        }
    }
}
