/*
 * Event data for a segment movement: the kind of movement and an optional vector.
 */
using System;
using System.Windows;

namespace TorleLor.Editor.Events.Arguments
{
    public class SegmentMovementEventArgs : EventArgs
    {
        public SegmentMovementEventArgs(SegmentMovementType movementType, Vector? movementVector = null)
        {
            MovementType = movementType;

            // If no vector is given, MovementVector keeps default(Vector), which is (0, 0).
            if (movementVector.HasValue)
                MovementVector = movementVector.Value;
        }

        public SegmentMovementType MovementType { get; }

        public Vector MovementVector { get; }
    }
}
