/*
 * Bindable wrapper around one heap object and its id. Setting Object recomputes Label through
 * PyObject.Helper.GetLabel, and each property raises PropertyChanged only when its value actually
 * changes.
 */
using System;
using System.ComponentModel;

namespace PyTutor.Visualizer.ObjectModel
{
    public class ObservableHeapObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts empty, not null, until an Object is set.
        /// </summary>
        string _Label = "";
        public ObservableHeapObject(uint id)
        {
            RefranceId = id;
        }

        /// <summary>
        /// Fixed at construction; ObservableHeap matches entries across traces by this id.
        /// </summary>
        public uint RefranceId { get; private set; }

        public string Label
        {
            get { return _Label; }
            set
            {
                // Ordinal string comparison, so setting the same text twice raises no event.
                if (_Label != value)
                {
                    _Label = value;
                    OnPropertyChanged("Label");
                }
            }
        }

        PyObject.IPythonObject _Object;
        public PyObject.IPythonObject Object
        {
            get { return _Object; }
            set
            {
                // Compared by reference. Label is refreshed through its setter, so listeners hear of
                // both changes.
                if (_Object != value)
                {
                    _Object = value;
                    Label = PyObject.Helper.GetLabel(_Object);
                    OnPropertyChanged("Object");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
    }
}
