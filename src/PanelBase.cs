using UnityEngine;

/// <summary>
/// The base of every panel that GuiMgr shows.
/// </summary>
public class PanelBase : MonoBehaviour {
}
