/*
 * Compares two 2D pointer positions and reports the straight-line length of the drag and its
 * dominant direction. The direction comes from the difference vector, end minus start. Its
 * absolute components decide whether the move is horizontal or vertical, and the signs of the
 * components pick the side.
 */
using System;
using System.Numerics;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging
{
    public class MouseMovement
    {
        private Vector2 mouseStartPosition;

        private Vector2 mouseEndPosition;

        public MouseMovement(Vector2 mouseStartPosition, Vector2 mouseEndPosition)
        {
            this.mouseStartPosition = mouseStartPosition;
            this.mouseEndPosition = mouseEndPosition;
        }

        private Vector2 mouseMovementVector
        {
            get
            {
                return this.mouseEndPosition - this.mouseStartPosition;
            }
        }

        private Vector2 absoluteMouseMovementVector
        {
            get
            {
                return new Vector2(Math.Abs(this.mouseMovementVector.X), Math.Abs(this.mouseMovementVector.Y));
            }
        }

        public double MouseMovementDistance
        {
            get
            {
                return (double)Vector2.Distance(this.mouseStartPosition, this.mouseEndPosition);
            }
        }

        public virtual bool DoesMouseMoveUp
        {
            get
            {
                // Negative Y counts as up, as in screen coordinates where Y grows downward, and
                // zero vertical movement is not up.
                return this.mouseMovementVector.Y < 0f;
            }
        }

        public virtual MovementDirectionEnum PrimaryMovementDirection
        {
            get
            {
                // Horizontal wins only when its magnitude is strictly larger, so ties and zero
                // movement fall to the vertical branch, where no movement yields Downwards.
                bool flag = this.absoluteMouseMovementVector.X > this.absoluteMouseMovementVector.Y;
                MovementDirectionEnum result;
                if (flag)
                {
                    // Example: start (10,10) and end (4,13) give the vector (-6,3); 6 exceeds 3
                    // and X is negative, so the result is Leftwards.
                    bool flag2 = this.mouseMovementVector.X < 0f;
                    if (flag2)
                    {
                        result = MovementDirectionEnum.Leftwards;
                    }
                    else
                    {
                        result = MovementDirectionEnum.Rightwards;
                    }
                }
                else
                {
                    bool flag3 = this.DoesMouseMoveUp;
                    if (flag3)
                    {
                        result = MovementDirectionEnum.Upwards;
                    }
                    else
                    {
                        result = MovementDirectionEnum.Downwards;
                    }
                }
                return result;
            }
        }
    }
}
