/// <summary>
/// Callback type that receives a dialog window and the index of a button.
/// </summary>
public delegate void DialogDelegate(BfSoloDialogWindow dialog, int button);
