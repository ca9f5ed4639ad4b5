/*
 * Stores a directed parent-to-child graph of reference values in a fixed-size adjacency matrix and
 * answers, for a node, the ordered list of all its ancestors. Nodes receive sequential ids when
 * first seen; _nodeSet maps a value to its id, _nodeList maps the id back, and _relations[parent,
 * child] marks each edge. ListToRoot walks the parents breadth-first, then orders them with a
 * count-down of remaining children so every ancestor precedes its descendants, and caches the list
 * per value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Graph<T> where T : class
{
    /// <summary>
    /// Indexed [parent, child]; sized once, so the node count must stay within the constructor's
    /// capacity.
    /// </summary>
    private readonly bool[,] _relations;
    private readonly List<T> _nodeList;
    private readonly Dictionary<T, int> _nodeSet;
    /// <summary>
    /// Holds each ListToRoot result by value; a hit returns the same list instance.
    /// </summary>
    private readonly Dictionary<T, List<T>> _listCache;
    /// <summary>
    /// Reused across calls instead of allocated per call; _searchSpace marks the nodes reached from
    /// the target.
    /// </summary>
    private readonly Queue<int> _queue = new Queue<int>();
    private readonly bool[] _searchSpace;

    public Graph(int capacity)
    {
        _nodeList = new List<T>(capacity);
        _nodeSet = new Dictionary<T, int>(capacity);
        _listCache = new Dictionary<T, List<T>>(capacity);
        _relations = new bool[capacity,capacity];
        _searchSpace = new bool[capacity];
    }

    public int Count
    {
        get
        {
            return _nodeSet.Count;
        }
    }

    public bool Contains(T value)
    {
        return Find(value) > -1;
    }

    public void Add(T value)
    {
        GetOrAddNode(value);
    }

    public void Add(T parentValue, T childValue)
    {
        // The child is registered first, so when both values are new the child gets the lower id.
        var childNode = GetOrAddNode(childValue);
        var parentNode = GetOrAddNode(parentValue);
        Relate(parentNode, childNode);
    }

    public List<T> UnorderedNodeList()
    {
        return _nodeSet.Keys.ToList();
    }
    
    public List<T> ListToRoot(T value)
    {
        List<T> list;
        // A miss computes and stores the list, including the empty list for an unknown value.
        if (_listCache.TryGetValue(value, out list))
        {
            return list;
        }

        list = ListToRootIterative(value);
        _listCache.Add(value, list);
        return list;
    }

    private List<T> ListToRootIterative(T value)
    {
        List<T> result;
        var target = Find(value);
        if (target != -1)
        {
            // Only the first Count flags are cleared, as ids at or above Count are not yet
            // assigned.
            for (int i = 0; i < Count; i++)
            {
                _searchSpace[i] = false;
            }
            
            // total count of tasks
            var searchSpaceCount = 0;
            // traverse relations
            _queue.Enqueue(target);
            // First pass: breadth-first over _relations[i, task], that is from each node to its
            // parents, marking the target and all its ancestors.
            while (_queue.Count > 0)
            {
                var task = _queue.Dequeue();
                _searchSpace[task] = true;
                searchSpaceCount++;
                
                for (int i = 0; i < Count; i++)
                {
                    if (_relations[i, task] && !_searchSpace[i])
                    {
                        _queue.Enqueue(i);
                    }
                }
            }
            
            result = new List<T>(searchSpaceCount);
            var sizes = new int[Count];
            // sizes[i] counts the children of i inside the marked set; a node is ready once all of
            // them have been dequeued.
            for (int i = 0; i < Count; i++)
            {
                for (int j = 0; j < Count; j++)
                {
                    if (_relations[i, j] && _searchSpace[j])
                    {
                        sizes[i] += 1;
                    }
                }
            }
            
            // order tasks
            _queue.Enqueue(target);
            // Second pass starts at the target and releases a parent when its last marked child
            // has been dequeued; the target itself is not added. Nodes on a cycle never reach zero
            // and are left out.
            while (_queue.Count > 0)
            {
                var task = _queue.Dequeue();
                if (task != target)
                {
                    result.Add(_nodeList[task]);
                }
                for (int j = 0; j < Count; j++)
                {
                    if (_relations[j, task])
                    {
                        sizes[j] -= 1;
                        if (sizes[j] == 0)
                        {
                            _queue.Enqueue(j);
                        }
                    }
                }
            }
            
            // Reversal puts the roots first. For A→B→C, asking for C dequeues C, B, A, collects
            // [B, A], and returns [A, B].
            result.Reverse();
        }
        else
        {
            Debug.LogError("Cannot find related node " + value);
            result = new List<T>();
        }

        return result;
    }

    private List<T> ListToRootRecursive(T value)
    {
        var result = new List<T>();
        var target = Find(value);
        if (target != -1)
        {
            for (var i = 0; i < Count; i++)
            {
                if (_relations[i, target] && !result.Contains(_nodeList[i]))
                {
                    result = ListMerge(result, ListToRootRecursive(_nodeList[i]));
                    result.Add(_nodeList[i]);
                }
            }
        }
        else
        {
            Debug.LogError("Cannot find related node " + value);
        }

        return result;
    }

    private List<T> ListMerge(List<T> l1, List<T> l2)
    {
        if (l1.Count == 0 && l2.Count == 0)
        {
            return new List<T>(0);
        }
        else if (l1.Count == 0 && l2.Count > 0)
        {
            return l2.ToList();
        }
        else if (l2.Count == 0 && l1.Count > 0)
        {
            return l1.ToList();
        }
        else
        {
            var merged = new List<T>(l1.Count + l2.Count);
            var lastMinIndex = 0;
            foreach (var i1 in l1)
            {
                int index = -1;
                for (var i = 0; i < l2.Count; i++)
                {
                    if (l2[i] == i1)
                    {
                        index = i;
                        break;
                    }
                }

                if (index > 0 && index > lastMinIndex)
                {
                    for (var j = lastMinIndex; j < index; j++)
                    {
                        if (!merged.Contains(l2[j]))
                        {
                            merged.Add(l2[j]);
                            lastMinIndex = j;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                merged.Add(i1);

                if (index > 0)
                {
                    for (var i = index + 1; i < l2.Count; i++)
                    {
                        if (l1.Contains(l2[i]))
                        {
                            break;
                        }
                        if (merged.Contains(l2[i]))
                        {
                            continue;
                        }
                        merged.Add(l2[i]);
                    }
                }
            }

            foreach (var i2 in l2)
            {
                if (!merged.Contains(i2))
                {
                    merged.Add(i2);
                }
            }
            
            return merged;
        }
    }

    private void Relate(int parentNode, int childNode)
    {
        // Self-edges are rejected with an error, leaving the matrix unchanged; repeated edges just
        // set the same flag.
        if (parentNode == childNode)
        {
            Debug.LogError("cannot relate with self");
            return;
        }
        _relations[parentNode, childNode] = true;
    }

    private int GetOrAddNode(T value)
    {
        var id = Find(value);
        if (id == -1)
        {
            // Ids are dense: the next id equals the current node count, which is also its index in
            // _nodeList.
            id = Count;
            _nodeSet.Add(value, id);
            _nodeList.Add(value);
        }

        return id;
    }

    private int Find(T value)
    {
        int result;
        // -1 marks a value not in the graph.
        return _nodeSet.TryGetValue(value, out result) ? result : -1;
    }
}
