/*
 * A TabView subclass whose code only loads its XAML-defined content.
 */
using Telvelor.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;

namespace PyTutor.Shell
{
    public sealed partial class ShellTab : TabView
    {
        public ShellTab()
        {
            this.InitializeComponent();
        }
    }
}
