/*
 * Recycles instances of one prefab. Spawn reuses a deactivated instance from the available stack,
 * or creates a new one parented under this object, and Unspawn deactivates an instance and pushes
 * it back. The all list records every instance ever created, so UnspawnAll and PrePopulate can
 * reach them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameObjectPool : MonoBehaviour {
  public GameObject prefab;
  public int prePopulateCount;

  public Stack<GameObject> available = new Stack<GameObject>();
  public List<GameObject> all = new List<GameObject>();

  public void PrePopulate() {
    // Destroys every tracked instance before rebuilding, so repeat calls leave no duplicates. A
    // count of 5 leaves 5 inactive instances on the stack.
    all.ForEach(x => DestroyImmediate(x));
    available = new Stack<GameObject>();
    all = new List<GameObject>();
    for (int i = 0; i < prePopulateCount; i++) {
      Spawn();
    }
    UnspawnAll();
  }

  public GameObject Spawn(bool setAsLastSibling = false) {
    GameObject instance;
    if (available.Count == 0) {
      instance = Instantiate(prefab);
      instance.SetActive(true);
      all.Add(instance);
      // Passing false keeps the prefab's local transform values instead of preserving its world
      // position.
      instance.transform.SetParent(transform, false);
    } else {
      instance = available.Pop();
      instance.SetActive(true);
    }
    if (setAsLastSibling) instance.transform.SetAsLastSibling();
    return instance;
  }

  public void Unspawn(GameObject instance) {
    // This check stops an instance from being pushed twice, which would later hand the same object
    // to two Spawn callers.
    if (!available.Contains(instance)) {
      available.Push(instance);

      instance.SetActive(false);
    }
  }

  public void UnspawnAll() {
    all.ForEach(instance => Unspawn(instance));
  }
}
