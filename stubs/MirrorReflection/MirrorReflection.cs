// Stand-in for the Unify wiki's MirrorReflection script (API surface used by this project): the planar reflection it renders is not drawn here.
using UnityEngine;

public class MirrorReflection : MonoBehaviour
{
    public int m_TextureSize = 256;
}
