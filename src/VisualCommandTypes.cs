/// <summary>
/// Visual command kinds, with None at zero, covering bases, repairs and skins.
/// </summary>
public enum VisualCommandTypes {
    None,
    SetBaseEnable,
    SetBaseDisable,
    SetRepairIndex,
    CompleteRepair,
    SetSkin,
}
