/// <summary>
/// A popup's buttons: yes and no, or a single ok.
/// </summary>
public enum ButtonType {
	ButtonType_Options,
	ButtonType_Ok
}
