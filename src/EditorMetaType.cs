/// <summary>
/// Five editor meta markers; None is zero, the default for unset fields.
/// </summary>
public enum EditorMetaType {
    None,
    Spawn,
    Exit,
    PortalIn,
    PortalOut
}
