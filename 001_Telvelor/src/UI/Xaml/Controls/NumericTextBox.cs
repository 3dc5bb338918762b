/*
 * A text box that lets only digit, edit and caret keys through and reports the parsed integer when
 * Enter is pressed or focus is lost. Validate raises Validated only when the text parses and
 * differs from the last value it reported.
 */
using System;
using Windows.UI.Xaml.Controls;

using Windows.UI.Xaml;
using Windows.UI.Xaml.Input;
namespace Telvelor.UI.Xaml.Controls
{
    public class NumericTextBox : TextBox
    {
        /// <summary>
        /// The last value reported. Starting at -1 means text that parses to -1 raises nothing on
        /// the first validation.
        /// </summary>
        int lastValue =-1;
        public event EventHandler<ValidatedEventArgs<int>> Validated;
        public void Validate()
        {
            int value;
            // Text that does not parse, such as an empty box or 99999999999 beyond int range,
            // raises nothing and keeps lastValue.
            if (int.TryParse(this.Text, out value))
            {
                if (lastValue == value) return;
                lastValue = value;
                if (Validated != null)
                {
                    Validated(this, new ValidatedEventArgs<int>(value));
                }
            }
        }
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            Validate();
        }
        protected override void OnKeyDown(KeyRoutedEventArgs e)
        {
            // The filter reads only e.Key, so a digit key still passes with a modifier held. Keys
            // outside the list are marked handled and never reach the base TextBox.
            switch (e.Key)
            {
                // Enter validates but is not marked handled, so it still reaches the base TextBox.
                case Windows.System.VirtualKey.Enter:
                    Validate();
                    break;
                case Windows.System.VirtualKey.Back:
                case Windows.System.VirtualKey.End:
                case Windows.System.VirtualKey.Home:
                case Windows.System.VirtualKey.Delete:
                case Windows.System.VirtualKey.Left:
                case Windows.System.VirtualKey.Right:
                case Windows.System.VirtualKey.Number0:
                case Windows.System.VirtualKey.Number1:
                case Windows.System.VirtualKey.Number2:
                case Windows.System.VirtualKey.Number3:
                case Windows.System.VirtualKey.Number4:
                case Windows.System.VirtualKey.Number5:
                case Windows.System.VirtualKey.Number6:
                case Windows.System.VirtualKey.Number7:
                case Windows.System.VirtualKey.Number8:
                case Windows.System.VirtualKey.Number9:
                case Windows.System.VirtualKey.NumberPad0:
                case Windows.System.VirtualKey.NumberPad1:
                case Windows.System.VirtualKey.NumberPad2:
                case Windows.System.VirtualKey.NumberPad3:
                case Windows.System.VirtualKey.NumberPad4:
                case Windows.System.VirtualKey.NumberPad5:
                case Windows.System.VirtualKey.NumberPad6:
                case Windows.System.VirtualKey.NumberPad7:
                case Windows.System.VirtualKey.NumberPad8:
                case Windows.System.VirtualKey.NumberPad9:
                    break;
                default:
                    e.Handled = true;
                    break;
            }
            if (!e.Handled)
            {
                base.OnKeyDown(e);
            }           
        }
    }
}
