using PyTutor.Visualizer.PyObject;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace PyTutor.Visualizer.ObjectModel
{
    /// <summary>
    /// One frame's label and its variables, matched to trace variables by name.
    /// </summary>
    public class ObservableStackFrame : INotifyPropertyChanged
    {
        string _Label = "";
        public ObservableStackFrame(string label)
        {
            Label = label;
        }

        public string Label
        {
            get { return _Label; }
            private set
            {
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
        /// Linear search by name; the first match wins.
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

        /// <summary>
        /// Label is re-set on every call and always raises a change, even when unchanged.
        /// </summary>
        internal void Sync(string label, VariablesCollection vars)
        {
            this.Label = label;

            if (vars.Count > _Variables.Count)
            {
                foreach (var item in vars)
                {
                    var sfi = TryGetVariable(item.Key);
                    if (sfi != null)
                    {
                        sfi.Update(item.Value);
                    }
                    else
                    {
                        Variables.Add(new ObservableStackFrameItem(item.Key, item.Value));
                    }
                }
            }
            else if (vars.Count < _Variables.Count)
            {
                // Indices are collected from the end, so they are in descending order. Removing
                // [4, 1] in that order keeps index 1 valid after 4 goes.
                List<int> toRemove = new List<int>();

                for (int i = _Variables.Count - 1; i >= 0; i--)
                {
                    IPythonObject obj;
                    if (vars.TryGetValue(_Variables[i].Label, out obj))
                        _Variables[i].Update(obj);
                    else
                        toRemove.Add(i);
                }

                for (int i = 0; i < toRemove.Count; i++)
                {
                    _Variables.RemoveAt(toRemove[i]);
                }
            }
            else /*vars.Count == _Variables.Count*/
            {
                // Only names already shown are updated here. For any other name TryGetVariable
                // returns null and the exception is swallowed, so that name is not added.
                foreach (var item in vars)
                {
                    try
                    {
                        TryGetVariable(item.Key).Update(item.Value);
                    }
                    catch { }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
