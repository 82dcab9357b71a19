/*
 * Implements IPointerInputHandler by ignoring every pointer, click, wheel and mouse-out event.
 * Each method returns an already completed task, so callers can await it with no effect. A single
 * shared instance is created in the static constructor and exposed through Instance.
 */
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

   public Task PointerDown(Viewport viewport, Microsoft.AspNetCore.Components.Web.PointerEventArgs pointerEventArgs) => Task.CompletedTask;

   public Task Click(Viewport viewport, Microsoft.AspNetCore.Components.Web.MouseEventArgs mouseEventArgs) => Task.CompletedTask;

   public Task MouseWheel(Viewport viewport, Microsoft.AspNetCore.Components.Web.WheelEventArgs wheelEventArgs) => Task.CompletedTask;

   /// <summary>
   /// PointerMove returns a ValueTask, so the completed ValueTask is used; canPan is ignored like
   /// every other argument.
   /// </summary>
   public ValueTask PointerMove(Viewport viewport, bool canPan, Microsoft.AspNetCore.Components.Web.PointerEventArgs pointerEventArgs) => ValueTask.CompletedTask;

   public Task MouseOut(Viewport viewport, Microsoft.AspNetCore.Components.Web.MouseEventArgs mouseEventArgs) => Task.CompletedTask;
}
