using System.Collections.Generic;
using System.ComponentModel;

namespace Melvitia.Wpf;

/// <summary>
/// A bindable list of nodes in which no two nodes are equal; the nodes' property changes are passed
/// on through <see cref="NodePropertyChanged"/>.
/// </summary>
public interface IObservableUniqueNodeManager<T> where T : INotifyPropertyChanged
{
    event PropertyChangedEventHandler? NodePropertyChanged;

    IReadOnlyCollection<T> Nodes { get; }

    bool AddNode(T node);

    void AddNodes(IEnumerable<T> nodes);

    void SetNodes(IEnumerable<T> nodes);

    void ClearNodes();
}
