/*
 * Turns SVG icon text into flat 3D shape geometries and caches them for three icon families:
 * client resources, project tag icons and project asset icons. Each getter fetches the SVG text
 * from the ISvgIconCache and parses it into shapes with the SvgLoader. It then builds a
 * ShapeGeometry, scales it to the requested size with Y mirrored, centres it, and stores it under
 * a key of name, size and (for tag and asset icons) project id. Each family has its own one-slot
 * semaphore, so lookups in one family run one at a time while different families proceed
 * independently.
 */
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using PNextThreeLoader;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;

public class IconCache
{
    // Définir la regex pour capturer l'attribut width dans le XML
    static readonly Regex sizeRegex = new Regex(@"width=\""(\d+)\""",
        RegexOptions.CultureInvariant
        | RegexOptions.IgnorePatternWhitespace);

    // Capturer la largeur de l'attribut viewBox si width est absent
    static readonly Regex viewBoxRegex = new Regex(@"viewBox=\""\s*[-+\d.eE]+[\s,]+[-+\d.eE]+[\s,]+([+\d.eE]+)",
        RegexOptions.CultureInvariant
        | RegexOptions.IgnorePatternWhitespace);

    /// <summary>
    /// One slot makes each semaphore a mutex around its dictionary, and WaitAsync lets it be held
    /// across the awaits below without blocking a thread.
    /// </summary>
    private readonly SemaphoreSlim clientIconSemaphore = new(1, 1);
    private readonly SemaphoreSlim tagIconSemaphore = new(1, 1);
    private readonly SemaphoreSlim assetIconSemaphore = new(1, 1);

    private readonly Dictionary<(string resourceName, double iconSize), IGeometry> clientIconDictionary = new();

    private readonly Dictionary<(Guid projectId, string resourceName, double iconSize), IGeometry> tagIconDictionary = new();

    private readonly Dictionary<(Guid projectId, string resourceName, double iconSize), IGeometry> assetIconDictionary = new();

    private readonly Three three;
    private readonly ThreeCS.Loaders.SvgLoader svgLoader;
    private readonly ISvgIconCache svgIconCache;

    public IconCache(Three three, ThreeCS.Loaders.SvgLoader svgLoader, ISvgIconCache svgIconCache)
    {
        this.three = three;
        this.svgLoader = svgLoader;
        this.svgIconCache = svgIconCache;
    }

    public Three Three => three;

    public ThreeCS.Loaders.SvgLoader SvgLoader => svgLoader;

    public ISvgIconCache SvgIconCache => svgIconCache;

    /// <summary>
    /// Sums entries across all three families, so one resource cached at two sizes counts twice.
    /// </summary>
    public int Count => clientIconDictionary.Count + tagIconDictionary.Count + assetIconDictionary.Count;

    /// <summary>
    /// Prefers the width attribute and falls back to the third viewBox number; width="24" gives 24,
    /// and viewBox="0 0 48 48" alone gives 48. If neither matches, the group value is empty and
    /// double.Parse throws FormatException to the caller.
    /// </summary>
    private static double GetIconSize(string str)
    {
        Match match = sizeRegex.Match(str);
        if (!match.Success)
            match = viewBoxRegex.Match(str);
        return double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
    }

    public async Task<IGeometry> GetClientIcon(string resourceName, double iconSize = 250)
    {
        // Holding the semaphore through the whole fetch and build means a second request for the
        // same key waits, then finds the finished geometry instead of building a duplicate.
        await clientIconSemaphore.WaitAsync();
        try
        {
            var key = (resourceName, iconSize);
            if (clientIconDictionary.TryGetValue(key, out var mesh))
            {
                return mesh;
            }

            var mcsSvgText = svgIconCache.GetOrCreate(resourceName);
            string svgText = await mcsSvgText;

            var shape = await svgLoader.CreateShapes(svgText);

            mesh = await ShapeGeometry.CreateAsync(three, shape);
            // For iconSize 250 and an SVG width of 25, scale is 10. The negative Y factor mirrors
            // SVG's downward y axis into the viewer's upward one.
            var scale = iconSize / GetIconSize(svgText);
            await mesh.Scale(scale, -scale, scale);
            // A drawing spanning 0..250 in x and 0..-250 in y after scaling is shifted by (-125,
            // 125), centring it on the origin.
            await mesh.Translate(-iconSize / 2, iconSize / 2, 0);
            // Stored only after every await succeeds, so a failure caches nothing and the next
            // call retries.
            clientIconDictionary.Add(key, mesh);

            return mesh;
        }
        finally
        {
            clientIconSemaphore.Release();
        }
    }

    public async Task<IGeometry> GetTagIcon(Guid? projectId, string resourceName, double iconSize = 250)
    {
        // A missing project id returns null without taking the semaphore or touching the cache.
        if (projectId == null)
            return null;
        await tagIconSemaphore.WaitAsync();
        try
        {
            // Including the project id keeps identical resource names in different projects as
            // separate entries.
            var key = (projectId.Value, resourceName, iconSize);
            if (tagIconDictionary.TryGetValue(key, out var mesh))
            {
                return mesh;
            }

            var svgText = await svgIconCache.GetTagIcon(resourceName, projectId.Value);
            var shape = await svgLoader.CreateShapes(svgText);

            mesh = await ShapeGeometry.CreateAsync(three, shape);
            var scale = iconSize / GetIconSize(svgText);
            await mesh.Scale(scale, -scale, scale);
            await mesh.Translate(-iconSize / 2, iconSize / 2, 0);
            tagIconDictionary.Add(key, mesh);

            return mesh;
        }
        finally
        {
            tagIconSemaphore.Release();
        }
    }

    public async Task<IGeometry> GetAssetIcon(Guid projectId, string resourceName, double iconSize = 120)
    {
        await assetIconSemaphore.WaitAsync();
        try
        {
            var key = (projectId, resourceName, iconSize);
            if (assetIconDictionary.TryGetValue(key, out var mesh))
            {
                return mesh;
            }

            var svgText = await svgIconCache.GetAssetIcon(resourceName, projectId);
            var shape = await svgLoader.CreateShapes(svgText);

            mesh = await ShapeGeometry.CreateAsync(three, shape);
            var scale = iconSize / GetIconSize(svgText);
            await mesh.Scale(scale, -scale, scale);
            await mesh.Translate(-iconSize / 2, iconSize / 2, 0);
            assetIconDictionary.Add(key, mesh);

            return mesh;
        }
        finally
        {
            // Releasing in finally keeps an exception from leaving the count at zero, which would
            // block every later asset request.
            assetIconSemaphore.Release();
        }
    }

}
