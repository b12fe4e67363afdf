/*
 * Checks that ShowDynamicToastNotification writes its "Toast: <title> | <text>" line to Trace. The
 * test attaches a TextWriterTraceListener for that call only and removes it in finally, so later
 * trace output does not go into the disposed writer.
 */
using System.Diagnostics;
using System.IO;
using Ide.Helpers;
using Xunit;

namespace IDE.Tests.Extension
{
    [Collection("Extension")]
    public class ToastTests
    {
        [Fact]
        public void ToastShowsItsTextThroughTheStandIn()
        {
            using (var output = new StringWriter())
            {
                var listener = new TextWriterTraceListener(output);
                Trace.Listeners.Add(listener);
                try
                {
                    ToastNotificationHelper.ShowDynamicToastNotification(ToastNotificationHelper.LoginSuccess);
                    // Flushing moves buffered trace text into the StringWriter before the
                    // assertion reads it.
                    listener.Flush();
                }
                finally
                {
                    Trace.Listeners.Remove(listener);
                }
                Assert.Contains("Toast: Callania.ai | " + ToastNotificationHelper.LoginSuccess, output.ToString());
            }
        }
    }
}
