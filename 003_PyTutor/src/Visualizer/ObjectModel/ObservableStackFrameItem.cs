/*
 * Bindable variable row: a name fixed at construction, a display string in Value and, for heap
 * references, the referenced heap id. Update turns an IPythonObject into that display string.
 * Value raises PropertyChanged only when the text changes, while HeapObjectId raises nothing.
 */
using PyTutor.Visualizer.PyObject;
using System;
using System.ComponentModel;

namespace PyTutor.Visualizer.ObjectModel
{
    public class ObservableStackFrameItem : INotifyPropertyChanged
    {
        string _Value = "";
        public ObservableStackFrameItem(string label, IPythonObject value)
        {
            this.Label = label;
            Update(value);
        }

        public uint? HeapObjectId { get; private set; }
        public string Label { get; private set; }
        public string Value
        {
            get { return _Value; }
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public void Update(IPythonObject obj)
        {
            // A null object reads as Python None.
            if (obj == null)
            {
                Value = "None";
                HeapObjectId = null;
                return;
            }
            // Cleared first so only a heap reference leaves an id behind.
            HeapObjectId = null;
            switch (obj.ObjectType)
            {
                case PythonObjectType.None:
                    Value = "None";
                    break;
                case PythonObjectType.Boolean:
                    Value = (obj as PyBoolean).Value;
                    break;
                case PythonObjectType.Number:
                case PythonObjectType.Float:
                    Value = (obj as PyNumber).Value;
                    break;
                case PythonObjectType.Unicode:
                case PythonObjectType.String:
                    Value = (obj as PyString).Value;
                    break;
                // Value becomes the id's reference text, so id 7 shows as "REF-7", or as the dot
                // marker when reference arrows are on.
                case PythonObjectType.HeapReferance:
                    HeapObjectId = (obj as PyReference).Reference;
                    Value = HeapObjectId.Value.ToReferenceString();
                    break;
                // Self, like any type not listed, leaves Value as it was, while the id stays
                // cleared.
                case PythonObjectType.Self:

                    break;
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
