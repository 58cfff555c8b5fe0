/*
 * Holds one graph-layout menu entry: its label, the layout option it stands for, and a command
 * that runs the owner's selection callback. IsSelected asks the owner's predicate about this
 * entry's option, and the owner calls UpdateSelectionBinding after its layout changes so bindings
 * read it again.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Melvitia.ReferenceExplorer.Utils;


namespace Melvitia.ReferenceExplorer.Currency
{
    internal class GraphLayoutMenuItem : INotifyPropertyChanged
    {
        private readonly RelayCommandBase.CommandOnCanExecute _isSelectedFunc;

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public GraphLayoutMenuItem(string label, GraphLayoutOptions option, 
            RelayCommand.CommandOnExecute selectedGraphLayoutFunc, RelayCommandBase.CommandOnCanExecute isSelectedFunc)
        {
            Label = label;
            Option = option;
            _isSelectedFunc = isSelectedFunc;

            GraphLayoutCommand = new RelayCommand(selectedGraphLayoutFunc);
        }

        public string Label { get; }

        public GraphLayoutOptions Option { get; }

        /// <summary>
        /// Not stored: each read calls the predicate with this item's Option, so the value is only
        /// as current as the owner's state.
        /// </summary>
        public bool IsSelected => _isSelectedFunc(Option);

        public RelayCommand GraphLayoutCommand { get; }

        internal void UpdateSelectionBinding() => OnPropertyChanged(nameof(IsSelected));

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
