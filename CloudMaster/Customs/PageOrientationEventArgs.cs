/*
 * Event data for OnOrientationChanged; it carries no orientation.
 */
using System;

namespace CloudMaster.Customs
{
    public class PageOrientationEventArgs : EventArgs
    {
    }
}
