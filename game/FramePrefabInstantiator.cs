/*
 * Instantiates each listed prefab on Start under its given parent, keeping the prefab's own local
 * position, scale and rotation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PrefabDescriptor {
  public GameObject prefab;
  public Transform parent;
}


public class FramePrefabInstantiator : MonoBehaviour {
  public List<PrefabDescriptor> prefabs;

  // Use this for initialization
  void Start () {
    if (prefabs != null) {
      foreach (PrefabDescriptor descr in prefabs) {
        PrefabInstantiate(descr);
      }
    }
  }

  public void PrefabInstantiate(PrefabDescriptor descr) {
    GameObject instance = Instantiate(descr.prefab) as GameObject;
    Vector3 pos = instance.transform.localPosition;
    Vector3 scale = instance.transform.localScale;
    Quaternion rot = instance.transform.localRotation;

    // Assigning parent directly keeps the world pose and changes the local values, so the saved
    // local values are written back afterwards.
    instance.transform.parent = descr.parent;

    instance.transform.localPosition = pos;
    instance.transform.localScale = scale;
    instance.transform.localRotation = rot;
  }
}
