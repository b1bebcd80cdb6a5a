/*
 * Returns this coin to the object pool one second after it is enabled; disabling cancels that.
 */
using UnityEngine;
using System.Numerics;

public class DropCoin : Token
{
    void OnEnable()
    {
        Invoke("DestroyEffect", 1);
    }

    void DestroyEffect()
    {
        ObjectPoolManager.Instance.Destroy(this.gameObject);
    }

    void OnDisable()
    {
        CancelInvoke();
    }
}
