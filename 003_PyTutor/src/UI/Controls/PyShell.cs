/*
 * Control whose template holds a WebView; once the template is applied, the WebView loads
 * shell.html from the local stream "PyShell" through ShellUriResolver.
 */
using PyTutor.Shell;
using Windows.ApplicationModel;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace PyTutor.UI.Controls
{
    public class PyShell : Control
    {
        public PyShell()
        {
            this.DefaultStyleKey = typeof(PyShell);
        }

        WebView webView = null;

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            webView = GetTemplateChild("WebView") as WebView;

            // Nothing is loaded in the designer or when the template has no WebView.
            if (DesignMode.DesignModeEnabled || webView == null) return;

            webView.NavigateToLocalStreamUri(webView.BuildLocalStreamUri("PyShell", "shell.html"), new ShellUriResolver());
        }
    }
}
