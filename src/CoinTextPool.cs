using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out "+N" coin texts: an idle (hidden) one when there is one, else a new copy of prefab
/// under this object.
/// </summary>
public class CoinTextPool : MonoBehaviour {
    public CoinTextPop prefab;
    readonly List<CoinTextPop> pool = new List<CoinTextPop>();

    public CoinTextPop PopCoin() {
        foreach (CoinTextPop p in pool) {
            if (p != null && !p.gameObject.activeSelf) {
                p.transform.SetAsLastSibling();
                return p;
            }
        }
        GameObject go = Instantiate(prefab.gameObject, transform, false);
        CoinTextPop pop = go.GetComponent<CoinTextPop>();
        pool.Add(pop);
        return pop;
    }
}
