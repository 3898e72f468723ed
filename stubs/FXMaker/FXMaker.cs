// Stand-in for the FX Maker effect library (plain stand-in): the effect base class, the prefab
// attacher and the manager calls that the scripts use.
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour
{
    public virtual void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime) { }
    public virtual void OnSetActiveRecursively(bool bActive) { }
}

public class NcAttachPrefab : NcEffectBehaviour
{
    public GameObject m_AttachPrefab;
}

public static class NsEffectManager
{
    public static void AdjustSpeedRuntime(GameObject target, float fSpeedRate)
    {
        foreach (var e in target.GetComponentsInChildren<NcEffectBehaviour>(true)) e.OnUpdateEffectSpeed(fSpeedRate, true);
    }

    public static void SetActiveRecursively(GameObject target, bool bActive)
    {
        foreach (var e in target.GetComponentsInChildren<NcEffectBehaviour>(true)) e.OnSetActiveRecursively(bActive);
        target.SetActiveRecursively(bActive);
    }
}
