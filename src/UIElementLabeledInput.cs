/// <summary>
/// Text field with a label beside it (the "labeledinput" view).
/// </summary>
public class UIElementLabeledInput : UIElementInput {
}
