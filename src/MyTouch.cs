/// <summary>
/// Touch helper that GameMain makes at start; taps reach the game through Input and buttons, so it
/// holds nothing.
/// </summary>
public class MyTouch {
}
