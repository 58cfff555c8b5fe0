using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Melvitia.Wpf;
using Xunit;

namespace Melvitia.Wpf.Tests;

public class ObservableUniqueNodeManagerTests
{
    private sealed class Node : NotifyPropertyChangedBase
    {
        private bool _isChecked;

        public Node(string name) => Name = name;

        public string Name { get; }

        public bool IsChecked
        {
            get => _isChecked;
            set => SetField(ref _isChecked, value);
        }
    }

    private sealed class NameComparer : IEqualityComparer<Node>
    {
        public bool Equals(Node? x, Node? y) => string.Equals(x?.Name, y?.Name, StringComparison.OrdinalIgnoreCase);

        public int GetHashCode(Node obj) => StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Name);
    }

    [Fact]
    public void AddNode_KeepsOneNodePerKey_AndPassesOnTheirChangesUntilCleared()
    {
        var manager = new ObservableUniqueNodeManager<Node>(new NameComparer());
        var changed = new List<string?>();
        manager.NodePropertyChanged += (sender, e) => changed.Add(((Node)sender!).Name + "." + e.PropertyName);
        var first = new Node("a.ipt");

        Assert.True(manager.AddNode(first));
        Assert.False(manager.AddNode(new Node("A.IPT")));
        manager.AddNodes(new[] { new Node("b.iam"), new Node("a.ipt") });
        first.IsChecked = true;

        Assert.Equal(new[] { "a.ipt", "b.iam" }, manager.Nodes.Select(n => n.Name));
        Assert.Equal(new[] { "a.ipt.IsChecked" }, changed);

        manager.ClearNodes();
        first.IsChecked = false;

        Assert.Empty(manager.Nodes);
        Assert.Single(changed);
        Assert.True(manager.AddNode(first));
    }

    [Fact]
    public void SetNodes_ReplacesTheNodes_AndNotifiesBindings()
    {
        var manager = new ObservableUniqueNodeManager<Node>(new NameComparer());
        manager.AddNode(new Node("old"));
        var collectionChanges = 0;
        ((INotifyCollectionChanged)manager.Nodes).CollectionChanged += (_, _) => collectionChanges++;

        manager.SetNodes(new[] { new Node("x"), new Node("y"), new Node("X") });

        Assert.Equal(new[] { "x", "y" }, manager.Nodes.Select(n => n.Name));
        Assert.True(collectionChanges > 0);
    }
}
