/// <summary>
/// Multi-line text field with a label above it (the "multilineinput" view).
/// </summary>
public class UIElementMultilineInput : UIElementInput {
}
