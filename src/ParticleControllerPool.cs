/*
 * Keeps a static registry of ParticleController pools, one per prefab name. RegisterParticles
 * instantiates a pool's copies once per name and switches each off with Activate(false).
 * GetParticle and LaunchParticles look a pool up by name and pick the first copy whose isActive is
 * false; Activate and the controller's own deactivation keep that flag up to date. Clear and
 * RemoveParticles drop registry entries without destroying the pooled objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleControllerPool {

    private ParticleController[] pool;
    private string name;

    private ParticleControllerPool(string _name, int maxElems, GameObject _particles, GameObject parent) {
        this.name = _name;
        pool = new ParticleController[maxElems];

        for (int i = 0; i < pool.Length; i++) {
            GameObject go = GameObject.Instantiate(_particles, Vector3.zero, Quaternion.identity) as GameObject;

            pool[i] = go.GetComponent<ParticleController>();
            // Deactivating straight away leaves isActive false, so every copy starts out free.
            pool[i].Activate(false);
            if (parent != null) {
                pool[i].transform.parent = parent.transform;
            }
        }
    }

    private static List<ParticleControllerPool> pools = null;

    /// <summary>
    /// Registers a pool for the particle prefab, unless one with its name is already registered.
    /// </summary>
    /// <param name='_particlePrefab'>Prefab holding a ParticleController.</param>
    /// <param name='_root'>Parent for the pooled objects.</param>
    public static void RegisterParticles(GameObject _particlePrefab, GameObject _root) {
        if (pools == null) {
            pools = new List<ParticleControllerPool>();
        }

        // check if are already this particle system
        for (int i = 0; i < pools.Count; i++) {
            // Pools are keyed by the prefab's name, so a second prefab with the same name is
            // ignored.
            if (pools[i].name == _particlePrefab.name) {
                return;
            }
        }

        // check if prefab passed is a natural particle controller
        ParticleController controller = _particlePrefab.GetComponent<ParticleController>();
        // A prefab without a ParticleController registers nothing.
        if (controller != null) {
            // One-shot controllers get a single copy, because LaunchParticles re-emits it in place
            // instead of waiting for it to become free. Other controllers get the prefab's
            // poolSize, e.g. 4 copies.
            int poolSize = controller.IsOneShot() ? 1 : controller.poolSize;
            pools.Add(new ParticleControllerPool(_particlePrefab.name, poolSize, _particlePrefab, _root));
        }
    }

    public static void Clear() {
        if (pools != null) {
            pools.Clear();
        }
    }

    public static void RemoveParticles(string _name) {
        if (pools != null) {
            for (int i = 0; i < pools.Count; i++) {
                if (pools[i].name == _name) {
                    pools.Remove(pools[i]);
                    break;
                }
            }
        }
    }

    public static ParticleController GetParticle(string _name) {
        // Returns null when no pool has the name or all of its copies are active.
        for (int i = 0; i < pools.Count; i++) {
            if (pools[i].name == _name) {
                ParticleControllerPool pool = pools[i];
                for (int j = 0; j < pool.pool.Length; j++) {
                    if (!pool.pool[j].isActive) {
                        return pool.pool[j];
                    }
                }
            }
        }
        return null;
    }

    public static void LaunchParticles(string _name, Vector3 _position) {
        for (int i = 0; i < pools.Count; i++) {
            if (pools[i].name == _name) {
                ParticleControllerPool pool = pools[i];
                for (int j = 0; j < pool.pool.Length; j++) {
                    // A one-shot copy is moved and re-emitted even while still active. A
                    // non-one-shot pool with every copy active drops the launch without notice.
                    if (pool.pool[j].IsOneShot()) {
                        pool.pool[j].transform.position = _position;
                        pool.pool[j].Emit();
                        return;
                    } else if (!pool.pool[j].isActive) {
                        pool.pool[j].transform.position = _position;
                        pool.pool[j].Activate(true);
                        return;
                    }
                }
            }
        }
    }
    
    public static void LaunchParticles(string _name, Vector3 _position, Transform _transform) {
        for (int i = 0; i < pools.Count; i++) {
            if (pools[i].name == _name) {
                ParticleControllerPool pool = pools[i];
                for (int j = 0; j < pool.pool.Length; j++) {
                    if (!pool.pool[j].isActive) {
                        pool.pool[j].transform.position = _position;
                        // Unlike the other overload, this one never re-emits one-shot copies. The
                        // free copy is reparented under _transform and keeps that parent after it
                        // finishes.
                        pool.pool[j].transform.parent = _transform;
                        pool.pool[j].Activate(true);
                        return;
                    }
                }
            }
        }
    }
}
