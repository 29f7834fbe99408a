/*
 * Pools item objects cloned from a prefab loaded from Resources and kept under a scene object
 * found by path. Init fills the pool over several frames through a coroutine run on the owning
 * StageManager. Allocate hands out a free item, and Delocate takes one back. Handed-out items are
 * not tracked, so an item is reused only after it is returned through Delocate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemAllocator
{
    private GameObject _root;
    private Transform _parent;
    private StageManager _owner;
    private Queue<ItemController> _free_queue;

    public ItemAllocator(StageManager owner,string parentpath,string itempath)
    {
        _owner = owner;
        _free_queue = new Queue<ItemController>();
        // GameObject.Find returns null when no active object matches the path, and reading
        // .transform would then throw.
        _parent = GameObject.Find(parentpath).transform;
        _root = Resources.Load(itempath) as GameObject;
    }
    ~ItemAllocator()
    {
        
    }

    public void Init(int count)
    {
        // The coroutine creates one clone per frame, so Init(20) takes about 20 frames to fill the
        // pool.
        _owner.StartCoroutine(CreateItem(count));
    }

    public ItemController Allocate()
    {
        // Allocation never runs dry: an empty queue gets one new clone at once, and that clone is
        // then dequeued.
        if (_free_queue.Count == 0)
        {
            CreateItem();
        }
        return _free_queue.Dequeue();
    }

    public void Delocate(ItemController item)
    {
        // Reset deactivates the item and removes any Rigidbody2D added for an attacker, so a
        // reused item has no leftover physics when Init runs again.
        item.Reset();
        _free_queue.Enqueue(item);
    }

    IEnumerator CreateItem(int count)
    {
        for (int i = 0; i < count; i++)
        {
            CreateItem();
            yield return null;
        }
        yield return null;
    }

    void CreateItem()
    {
        GameObject go = GameObject.Instantiate(_root);
        ItemController item = go.GetComponent<ItemController>();
        // Pooled items wait inactive until Init shows them; SetParent keeps world position, so
        // scale is forced back to 1.
        go.SetActive(false);
        go.transform.SetParent(_parent);
        go.transform.localScale = new Vector3(1, 1, 1);
        _free_queue.Enqueue(item);
    }
}
