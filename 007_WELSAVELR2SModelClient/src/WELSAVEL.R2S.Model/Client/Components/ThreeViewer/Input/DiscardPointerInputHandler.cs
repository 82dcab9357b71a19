using WELSAVEL.R2S.R2SViewer.ThreeCS.Primitives.Interaction;
using Microsoft.JSInterop;
using ThreeCS.Geometries;
using ThreeCS.Math;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Input;

internal class DiscardPointerInputHandler : IPointerInputHandler
{
   private static readonly DiscardPointerInputHandler  defaultInstance;
   public static DiscardPointerInputHandler             Instance { get; }
   static DiscardPointerInputHandler()
   {
      Instance = new DiscardPointerInputHandler();
   }
}
