// Stands in for Microsoft.Toolkit.Uwp.Notifications (Windows toast notifications), which does not restore for net48.
// Only what Ide.Helpers.ToastNotificationHelper calls: the toast's text lines are written to the trace output.
using System.Collections.Generic;
using System.Diagnostics;

namespace Microsoft.Toolkit.Uwp.Notifications
{
    public class ToastContentBuilder
    {
        private readonly List<string> _texts = new List<string>();

        public ToastContentBuilder AddText(string text)
        {
            _texts.Add(text);
            return this;
        }

        public void Show()
        {
            Trace.WriteLine("Toast: " + string.Join(" | ", _texts));
        }
    }
}
