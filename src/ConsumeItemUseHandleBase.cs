using UnityEngine;

/// <summary>
/// The base of the consume item handlers. Each one hides GetItemDesc with its own.
/// </summary>
public class ConsumeItemUseHandleBase
{
    public ConsumeItemUseHandleBase()
    {
    }

    public static string GetItemDesc()
    {
        return string.Empty;
    }

    public virtual void OnUseConsumeItem()
    {
    }
}
