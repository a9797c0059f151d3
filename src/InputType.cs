/// <summary>
/// Stored control types; 0 and 3, and 1 and 4, are the right and left side of one control.
/// </summary>
public enum InputType {
    ARROWS_RIGHT = 0,
    VISUAL_WHEEL_RIGHT = 1,
    ACCELEROMETER = 2,
    ARROWS_LEFT = 3,
    VISUAL_WHEEL_LEFT = 4
}
