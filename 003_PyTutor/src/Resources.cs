using Windows.ApplicationModel.Resources;

namespace PyTutor
{
    /// <summary>
    /// Localized strings that return an empty string rather than throwing.
    /// </summary>
    public static class Resources
    {
        static ResourceLoader _ResourceLoader;

        static Resources()
        {
            try
            {
                // Needs a view; when this fails, every GetString call returns an empty string.
                _ResourceLoader = ResourceLoader.GetForCurrentView();
            }
            catch
            {
                // No resource loader is available outside of a view.
            }
        }

        public static string GetString(string key)
        {
            try
            {
                if (_ResourceLoader != null)
                {
                    return _ResourceLoader.GetString(key);
                }
            }
            catch
            {
                // string.Empty is what the loader returns
                // when there's no resource for the key
            }

            return string.Empty;
        }
    }
}
