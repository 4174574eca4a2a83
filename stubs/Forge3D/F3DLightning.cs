// Stand-in for Forge3D's lightning beam script (an asset-store effects package): no effect is drawn.
using UnityEngine;

public class F3DLightning : MonoBehaviour, IF3DMono
{
    /// <summary>
    /// Both hooks have empty bodies here.
    /// </summary>
    public void OnSpawned()
    {
    }

    public void OnDespawned()
    {
    }
}
