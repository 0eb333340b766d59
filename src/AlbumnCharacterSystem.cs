using UnityEngine;

/// <summary>
/// A character shown in the album, animated through its CharacterPrefabData.
/// </summary>
public class AlbumnCharacterSystem : MonoBehaviour
{
    public void DoAnimate(ANIM_TYPE atype)
    {
        GetComponent<CharacterPrefabData>().AnimateCrossFadeOnce(atype, 0.25f);
    }
}
