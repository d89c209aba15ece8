/*
 * Visible to COM so that callers such as page script can invoke JavascriptCompleted, which raises
 * a document-completed event carrying the stored browser and its current Url.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ValteTro.Helper
{
    [ComVisibleAttribute(true)]
    public class CallbackObject
    {
        private WebBrowser browser = null;

        public event WebBrowserDocumentCompletedEventHandler JavascriptCompletedEvent;

        public CallbackObject(WebBrowser browser)
        {
            this.browser = browser;
        }

        public void JavascriptCompleted()
        {
            // Without subscribers the call does nothing.
            if (JavascriptCompletedEvent != null)
            {
                JavascriptCompletedEvent(browser, new WebBrowserDocumentCompletedEventArgs(browser.Url));
            }
        }
    }

}
