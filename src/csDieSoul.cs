/*
 * Returns a pooled object to the EZ_Pooling pool deadTime seconds (default 1) after each spawn.
 */
using UnityEngine;

public class csDieSoul : MonoBehaviour {

    public float deadTime = 1f;

    //재사용
    void OnSpawned()
    {
        Invoke("OnDieTime", deadTime);
	}

    void OnDieTime()
    {
        //디스폰
        EZ_Pooling.EZ_PoolManager.Despawn(this.transform);
    }

    // 반납
    void OnDespawned()
    {
    }
}
