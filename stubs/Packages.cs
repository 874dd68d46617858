// Small replacement for the EZ_Pooling package's despawn, and a plain stand-in for the cakeslice
// outline effect (nothing is drawn).
using UnityEngine;

namespace EZ_Pooling
{
    public static class EZ_PoolManager
    {
        /// <summary>Tells the object OnDespawned and deactivates it, ready for the next spawn.</summary>
        public static void Despawn(Transform transform)
        {
            transform.gameObject.SendMessage("OnDespawned", null, SendMessageOptions.DontRequireReceiver);
            transform.gameObject.SetActive(false);
        }
    }
}

namespace cakeslice
{
    public class Outline : MonoBehaviour
    {
        public int color;
    }
}
