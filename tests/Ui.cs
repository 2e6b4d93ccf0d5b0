using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EscProgrammer.Tests
{
    /// <summary>
    /// Runs the program's windows the way a user would, on the test's own thread: pumps the
    /// message loop while waiting, and answers a modal window from inside its own loop.
    /// </summary>
    static class Ui
    {
        private const BindingFlags MEMBER = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Pumps messages until the condition holds; false when the time is up first.
        /// </summary>
        internal static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return true;
        }

        /// <summary>
        /// Hands the next visible window of type T to answer, from inside whatever loop runs
        /// then. Disposing the result stops waiting.
        /// </summary>
        internal static IDisposable Answer<T>(Action<T> answer) where T : Form
        {
            return Answer(form => form is T, form => answer((T)form));
        }

        private static IDisposable Answer(Func<Form, bool> match, Action<Form> answer)
        {
            System.Windows.Forms.Timer timer = new() { Interval = 20 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Visible && match(form))
                    {
                        timer.Stop();
                        answer(form);
                        return;
                    }
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Closes the next message box; the text it showed lands in the result's Text.
        /// </summary>
        internal static Shown CloseMessageBox()
        {
            Shown shown = new();
            shown.timer = Answer(form => form.GetType().Name == "MessageBoxForm", form =>
            {
                shown.Text = (string)form.GetType().GetField("msgbox_text", MEMBER).GetValue(form);
                form.Close();
            });
            return shown;
        }

        internal class Shown : IDisposable
        {
            internal string Text;
            internal IDisposable timer;

            public void Dispose()
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// Raises a protected event method (OnMouseDown, OnMouseEnter...) on a control, as the
        /// window system would.
        /// </summary>
        internal static void Raise(Control control, string method, EventArgs args)
        {
            control.GetType().GetMethod(method, MEMBER).Invoke(control, new object[] { args });
        }

        /// <summary>
        /// A mouse press, move and release on a control.
        /// </summary>
        internal static void Drag(Control control, int x, int y, int toX, int toY)
        {
            Raise(control, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
            Raise(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            Raise(control, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, toX, toY, 0));
            Raise(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, toX, toY, 0));
        }

        /// <summary>
        /// A private field of one of the program's objects, such as a form's control.
        /// </summary>
        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, MEMBER).GetValue(owner);
        }
    }

    /// <summary>
    /// A main window as the program starts it, shown, with one adapter and the stand-in's own
    /// memory behind it; every window is disposed after the test.
    /// </summary>
    public abstract class MainWindowTests : IDisposable
    {
        internal readonly FrmMain form;

        protected MainWindowTests()
        {
            Environment.SetEnvironmentVariable("FTD2XX_STUB_DEVICES", null);
            Environment.SetEnvironmentVariable("FTD2XX_STUB_ESC", null);
            form = new FrmMain();
            form.Show();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("FTD2XX_STUB_DEVICES", null);
            foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
            {
                open.Dispose();
            }
        }

        internal static void Connect(FrmMain form)
        {
            form.btnConnect.PerformClick();
            Assert.True(Ui.WaitFor(() => form.lblStatus.Text.StartsWith("CONNECTED")), form.lblStatus.Text);
        }
    }
}
