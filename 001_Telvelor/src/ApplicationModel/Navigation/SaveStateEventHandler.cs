namespace Telvelor.ApplicationModel.Navigation
{
    /// <summary>
    /// Fills the state of a page that is being navigated away from.
    /// </summary>
    public delegate void SaveStateEventHandler(PageState pageState);
}
