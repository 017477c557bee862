/// <summary>
/// Handler signature for setting-change events that carry an index.
/// </summary>
public delegate void SettingChangedHandler(object sender, IndexEventArgs e);
