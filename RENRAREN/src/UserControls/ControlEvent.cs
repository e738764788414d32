/*
 * Declares a callback type carrying a page index and EventArgs.
 */
namespace RENRAREN.UserControls
{
    public delegate void PagerIndexChangingEvent(int pageIndex, System.EventArgs e);
}
