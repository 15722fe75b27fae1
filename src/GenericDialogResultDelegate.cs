/// <summary>
/// Callback that receives the dialog button index as an int.
/// </summary>
public delegate void GenericDialogResultDelegate(int buttonIndex);
