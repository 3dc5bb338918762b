using System.Collections.Generic;

namespace Telvelor.ApplicationModel.Navigation
{
    /// <summary>
    /// State one page keeps across navigation, by key. Its FrameState stores it under the page's
    /// depth in the back stack.
    /// </summary>
    public class PageState : Dictionary<string, object>
    {
        public T Get<T>(string key)
        {
            return Get(key, default(T));
        }

        /// <summary>
        /// Gives defaultValue when the key is missing or holds no T.
        /// </summary>
        public T Get<T>(string key, T defaultValue)
        {
            object value;
            return TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }
    }
}
