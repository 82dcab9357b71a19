using System;
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging
{
    /// <summary>
    /// Turns a mouse drag on an arrow of the point drag control into a move of the point along that arrow's axis.
    /// </summary>
    public static class PointDragUtility
    {
        /// <summary>
        /// Gets where the dragged point is: the drag start moved along the axis, as far as the mouse moved (scaled by
        /// the distance to the camera and the zoom), in the direction the mouse moved as seen from the camera.
        /// </summary>
        public static Vector3D GetPointDragMovementVector(
            CameraOrientation cameraOrientation,
            MouseMovement mouseMovement,
            Vector3D cameraPosition,
            Vector3D dragStartCenter,
            Vector3D currentPosition,
            double zoom,
            TranslationLineAxisEnum axis)
        {
            // Example: a 10 px move with the camera 20 units away and zoom 2 gives 10 * 20 / 2 =
            // 100. Camera distances below 1 count as 1, and zoom is floored at 0.01 so it never
            // divides by zero.
            var distance = mouseMovement.MouseMovementDistance * Math.Max(Vector3D.Distance(cameraPosition, dragStartCenter), 1) / Math.Max(zoom, 0.01);
            var direction = mouseMovement.PrimaryMovementDirection;

            // The result is a position: the drag start plus the offset, not the offset alone.
            switch (axis)
            {
                case TranslationLineAxisEnum.X:
                    // The X axis goes Right on screen facing north and Up facing east. A move
                    // across the axis gives sign 0, leaving the point at dragStartCenter.
                    return dragStartCenter + new Vector3D(distance * GetSign(cameraOrientation, direction, MovementDirectionEnum.Right, MovementDirectionEnum.Up), 0, 0);
                case TranslationLineAxisEnum.Y:
                    // The Y axis goes Up on screen facing north and Left facing east.
                    return dragStartCenter + new Vector3D(0, distance * GetSign(cameraOrientation, direction, MovementDirectionEnum.Up, MovementDirectionEnum.Left), 0);
                case TranslationLineAxisEnum.Z:
                    // Z ignores the camera orientation: an upward mouse move always raises the
                    // point.
                    return dragStartCenter + new Vector3D(0, 0, mouseMovement.DoesMouseMoveUp ? distance : -distance);
                default:
                    // Any other axis leaves the point where it currently is.
                    return currentPosition;
            }
        }

        /// <summary>
        /// Whether a mouse move goes along (+1) or against (-1) an axis: facing north the axis goes towards
        /// <paramref name="northDirection"/> on screen, facing east towards <paramref name="eastDirection"/>, and the other
        /// way round facing south or west.
        /// </summary>
        private static int GetSign(CameraOrientation orientation, MovementDirectionEnum direction, MovementDirectionEnum northDirection, MovementDirectionEnum eastDirection)
        {
            // The first orientation flag that is true wins, so the order of these checks matters.
            if (orientation.HasNorthernlyOrientation)
                return Along(direction, northDirection);
            if (orientation.HasEasterlyOrientation)
                return Along(direction, eastDirection);
            if (orientation.HasSouthernlyOrientation)
                return -Along(direction, northDirection);
            // Any orientation that is not northern, eastern or southern is treated as western.
            return -Along(direction, eastDirection);
        }

        /// <summary>
        /// Returns +1 along, -1 opposite, and 0 for a perpendicular move.
        /// </summary>
        private static int Along(MovementDirectionEnum direction, MovementDirectionEnum positive) =>
            direction == positive ? 1 : direction == Opposite(positive) ? -1 : 0;

        /// <summary>
        /// Down, and any other value, maps to Up.
        /// </summary>
        private static MovementDirectionEnum Opposite(MovementDirectionEnum direction) => direction switch
        {
            MovementDirectionEnum.Right => MovementDirectionEnum.Left,
            MovementDirectionEnum.Left => MovementDirectionEnum.Right,
            MovementDirectionEnum.Up => MovementDirectionEnum.Down,
            _ => MovementDirectionEnum.Up,
        };
    }
}
