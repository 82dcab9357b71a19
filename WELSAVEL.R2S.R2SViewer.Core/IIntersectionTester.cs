/*
 * Finds what lies under the pointer in two steps: identifiers of intersected objects for a
 * viewport and mouse point, then each identifier resolved to its object.
 */
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using System.Collections.Generic;
using System.Numerics;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.Core;

public interface IIntersectionTester
{
    IList<PointerInteractiveIdentifier> GetIntersectingObjectIdentifiers(IViewport viewport, Vector2 mouse);
    IPointerInteractive GetInteractiveFromIdentifier(PointerInteractiveIdentifier identifier);
    Raycaster Raycaster { get; }
}
