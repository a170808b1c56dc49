/*
 * Keeps the GameObject carrying this component alive when scenes change.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {
    void Start() {
        DontDestroyOnLoad(this);
    }
}
