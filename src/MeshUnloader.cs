/*
 * Holds an inspector-set mesh array, checked when the component is disabled.
 */
using UnityEngine;

public class MeshUnloader : MonoBehaviour {
    public Mesh[] _meshes;

    void OnDisable() {
        if (_meshes != null) {
        }
    }
}
