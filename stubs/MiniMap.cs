// Stand-in for the minimap library: the target the map follows, and each item's icon, shown, hidden or destroyed for good.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
    public GameObject m_Target;
}

public class bl_MiniMapItem : MonoBehaviour
{
    bool destroyed;
    public bool shown { get; private set; } = true;
    public void DestroyItem(bool immediate) { destroyed = true; shown = false; }
    public void HideItem() { shown = false; }
    public void ShowItem() { shown = !destroyed; }
}
