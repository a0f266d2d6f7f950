/*
 * Shared gesture types: recognizer states, swipe directions and d-pad slots as enums with explicit
 * values, plus a delegate that gives listeners the recognizer and its current touches.
 */
using System.Collections.Generic;

namespace DigitalRubyShared
{
    public enum FingersDPadItem
    {
        Up = 0,
        Right = 1,
        Down = 2,
        Left = 3,
        Center = 4,
    }

    public enum GestureRecognizerState
    {
        Possible = 0,
        Began = 1,
        Executing = 2,
        Ended = 3,
        EndPending = 4,
        Failed = 5,
    }

    public delegate void GestureRecognizerUpdated(GestureRecognizer gesture, ICollection<GestureTouch> touches);

    public enum SwipeGestureRecognizerDirection
    {
        Left = 0,
        Right = 1,
        Down = 2,
        Up = 3,
        Any = 4,
    }
}
