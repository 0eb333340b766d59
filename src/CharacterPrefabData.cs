using UnityEngine;

/// <summary>
/// On character prefabs: the boss scale and the character's animation.
/// </summary>
public class CharacterPrefabData : MonoBehaviour
{
    public float m_f_scale_of_boss = 1.5f;

    /// <summary>
    /// Cross-fades to the clip named after atype.
    /// </summary>
    public void AnimateCrossFadeOnce(ANIM_TYPE atype, float f_fade_length)
    {
        animation.CrossFade(atype.ToString(), f_fade_length);
    }
}
