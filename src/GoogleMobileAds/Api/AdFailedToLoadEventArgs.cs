using System;

namespace GoogleMobileAds.Api
{
    // An ad failed to load event.
    public class AdFailedToLoadEventArgs : EventArgs
    {
        // Returns the error message.
        public string Message
        {
            // The setter lets the code that raises the event fill in the text.
            get;
            set;
        }
    }
}
