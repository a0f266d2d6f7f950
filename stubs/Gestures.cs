// Stand-in for the gesture library's types that src/DigitalRubyShared/GestureTypes.cs names.
namespace DigitalRubyShared
{
    public class GestureRecognizer { }
    public class GestureTouch { }
}
