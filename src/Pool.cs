using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool the specified N elements, where N is equivalent to maxElements. 
/// </summary>

public class Pool<T> where T: Component, IPoolable {
	
	/// <summary>
	/// Fixed-size pool of components. Elements are kept in least-recently-handed-out order at the
	/// front.
	/// </summary>
	public delegate void Init(T _element);
	
	private LinkedList<T> pooledElements;
	
	private string name;
	private bool reuseActiveElements;
	
	// Create the elements in the pool by cloning a prefab
	// In this case, we need to pass a prefab
	public Pool(int _maxElements, GameObject _prefabToClone, Transform _parent, string _name, bool _reuseActiveElements) {
		name = _name;
		reuseActiveElements = _reuseActiveElements;
		
		// create the empty collection
		pooledElements = new LinkedList<T>();
		
		for (int i = 0; i < _maxElements; ++i) {
			GameObject cloned = GameObject.Instantiate(_prefabToClone, Vector3.zero, Quaternion.identity) as GameObject;
			cloned.transform.parent = _parent;
			
			// The prefab must carry a T component, or a null entry enters the pool.
			T toPool = cloned.GetComponent<T>();
			pooledElements.AddLast(toPool);
		}
	}
	
	// Add the component to new child objects of the parent, or to the parent itself
	public Pool(int _maxElements, GameObject _parent, bool createAsSeparateGameObjects, string _name, bool _reuseActiveElements) {
		name = _name;
		reuseActiveElements = _reuseActiveElements;
		// create the empty collection
		pooledElements = new LinkedList<T>();
		
		for (int i = 0; i < _maxElements; ++i) {
			GameObject targetForComponent;
			if (createAsSeparateGameObjects) {
				targetForComponent = new GameObject(typeof(T)+" "+i);
				targetForComponent.transform.parent = _parent.transform;
			} else {
				targetForComponent = _parent;
			}
			
			// When not creating separate objects, every pooled T is added to the same parent
			// object.
			T toPool = targetForComponent.AddComponent(typeof(T)) as T;
			pooledElements.AddLast(toPool);
		}
	}
	
	public string Name {
		get{ return name; }
	}
	
	public void Initialize(Init _initMethod) {
		foreach (T item in pooledElements) {
			_initMethod(item);
		}
	}
	
	
	public T getAvailable () {
		T ret = null;
		foreach (T item in pooledElements) {
			if (item.IsAvailable()) {
				ret = item;
				break;
			}
		}
		
		// If no available elements...
		if (reuseActiveElements && ret == null) {
			// With no free element and reuse allowed, the one handed out longest ago is taken.
			// Without reuse, null is returned.
			ret = pooledElements.First.Value;
		}
		
		if (ret != null) {
			// The returned element moves to the back, so the front is always the least recently
			// used.
			pooledElements.Remove(ret);
			pooledElements.AddLast(ret);
		}
		return ret;
	}
	
}
