/// <summary>
/// The two control layouts; the value is stored in PlayerPrefs and is the Rewired map layout id.
/// </summary>
public enum eOption
{
    KeyboardAndMouse = 0,
    GamepadAndTouch = 1
}
