/*
 * Bindable model of one frame: a Label and an observable list of variables. Sync brings the list
 * in line with a VariablesCollection. It updates items with a matching name in place, appends new
 * names in the collection's order, and then removes names the collection no longer has.
 */
using PyTutor.Visualizer.PyObject;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace PyTutor.Visualizer.ObjectModel
{
    public class ObservableStackFrame : INotifyPropertyChanged
    {
        string _Label = "";
        public ObservableStackFrame(string label)
        {
            // Runs before anyone can subscribe, so no event is observed.
            Label = label;
        }

        public string Label
        {
            get { return _Label; }
            private set
            {
                // Raises a Label change on every set, even when the text is the same.
                _Label = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Label"));
            }
        }

        ObservableCollection<ObservableStackFrameItem> _Variables = new ObservableCollection<ObservableStackFrameItem>();
        public ObservableCollection<ObservableStackFrameItem> Variables
        {
            get { return _Variables; }
        }

        /// <summary>
        /// Linear search by name; the first match wins, and null is returned if none matches.
        /// </summary>
        ObservableStackFrameItem TryGetVariable(string name)
        {
            foreach (var item in Variables)
            {
                if (item.Label == name)
                    return item;
            }
            return null;
        }

        internal void Sync(string label, VariablesCollection vars)
        {
            this.Label = label;

            foreach (var item in vars)
            {
                var sfi = TryGetVariable(item.Key);
                if (sfi != null)
                {
                    // Updating in place keeps the item object, so bound views see only a Value
                    // change.
                    sfi.Update(item.Value);
                }
                else
                {
                    Variables.Add(new ObservableStackFrameItem(item.Key, item.Value));
                }
            }

            // Names that are gone are removed from the end, so the indices still to visit stay valid.
            for (int i = _Variables.Count - 1; i >= 0; i--)
            {
                if (!vars.ContainsKey(_Variables[i].Label))
                    _Variables.RemoveAt(i);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
