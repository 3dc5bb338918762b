/*
 * Holds app-wide display options in static fields and raises a static PropertyChanged event when a
 * setter changes a value. Save and Restore copy the three toggles to and from roaming application
 * settings. Restore writes the fields directly, so it raises no change events. ScriptLength has no
 * setter and is never saved.
 */
using Telvelor.Extensions;
using System.ComponentModel;
using Windows.ApplicationModel.Resources;
using Windows.Storage;

namespace PyTutor
{
    public static class Settings
    {
        public static event PropertyChangedEventHandler PropertyChanged;

        static void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                // The sender is null because a static class has no instance.
                PropertyChanged(null, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// These defaults apply until Restore runs and are the fallback when no roaming value is
        /// stored.
        /// </summary>
        static int _ScriptLength = 1500;
        static bool _ShowReferanceArrows = true;
        static bool _InlinePrimitives = true;
        static bool _InlineNestedObjects = false;

        public static int ScriptLength
        {
            get { return _ScriptLength; }
        }

        public static bool ShowReferanceArrows
        {
            get { return _ShowReferanceArrows; }
            set
            {
                // Assigning the current value does nothing, so the event fires only on a real
                // change.
                if (_ShowReferanceArrows != value)
                {
                    _ShowReferanceArrows = value;
                    OnPropertyChanged("ShowReferanceArrows");
                }
            }
        }

        public static bool InlinePrimitives
        {
            get { return _InlinePrimitives; }
            set
            {
                if (_InlinePrimitives != value)
                {
                    _InlinePrimitives = value;
                    OnPropertyChanged("InlinePrimitives");
                }
            }
        }

        public static bool InlineNestedObjects
        {
            get { return _InlineNestedObjects; }
            set
            {
                if (_InlineNestedObjects != value)
                {
                    _InlineNestedObjects = value;
                    OnPropertyChanged("InlineNestedObjects");
                }
            }
        }

        public static void Save()
        {
            var roaming = ApplicationData.Current.RoamingSettings;
            roaming.Values.AddOrUpdate("ShowReferanceArrows", _ShowReferanceArrows);
            roaming.Values.AddOrUpdate("InlinePrimitives", _InlinePrimitives);
            roaming.Values.AddOrUpdate("InlineNestedObjects", _InlineNestedObjects);
        }

        public static void Restore()
        {
            var roaming = ApplicationData.Current.RoamingSettings;
            // If a stored value is not a bool, the cast throws and the remaining fields are not
            // restored.
            _ShowReferanceArrows = (bool)roaming.Values.GetOrDefault("ShowReferanceArrows", _ShowReferanceArrows);
            _InlinePrimitives = (bool)roaming.Values.GetOrDefault("InlinePrimitives", _InlinePrimitives);
            _InlineNestedObjects = (bool)roaming.Values.GetOrDefault("InlineNestedObjects", _InlineNestedObjects);
        }
    }
}
