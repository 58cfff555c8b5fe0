using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Melvitia.Wpf;

/// <summary>
/// A bindable list of nodes in which no two nodes are equal by the given comparer; a node equal to
/// one already held is not added.
/// </summary>
public sealed class ObservableUniqueNodeManager<T> : IObservableUniqueNodeManager<T> where T : INotifyPropertyChanged
{
    private readonly ObservableCollection<T> _nodes = new ObservableCollection<T>();
    private readonly HashSet<T> _uniqueNodes;

    public ObservableUniqueNodeManager(IEqualityComparer<T> comparer)
    {
        _uniqueNodes = new HashSet<T>(comparer ?? throw new ArgumentNullException(nameof(comparer)));
        Nodes = new ReadOnlyObservableCollection<T>(_nodes);
    }

    public event PropertyChangedEventHandler? NodePropertyChanged;

    public IReadOnlyCollection<T> Nodes { get; }

    public bool AddNode(T node)
    {
        if (node == null || !_uniqueNodes.Add(node))
        {
            return false;
        }

        node.PropertyChanged += OnNodePropertyChanged;
        _nodes.Add(node);
        return true;
    }

    public void AddNodes(IEnumerable<T> nodes)
    {
        foreach (T node in nodes)
        {
            AddNode(node);
        }
    }

    public void SetNodes(IEnumerable<T> nodes)
    {
        var newNodes = nodes.ToList();
        ClearNodes();
        AddNodes(newNodes);
    }

    public void ClearNodes()
    {
        foreach (T node in _nodes)
        {
            node.PropertyChanged -= OnNodePropertyChanged;
        }

        _uniqueNodes.Clear();
        _nodes.Clear();
    }

    private void OnNodePropertyChanged(object? sender, PropertyChangedEventArgs e) => NodePropertyChanged?.Invoke(sender, e);
}
