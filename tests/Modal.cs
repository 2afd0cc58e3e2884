using System;
using System.Linq;
using System.Windows.Forms;

// Windows and static program state are shared: the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Acts on the next modal form that opens on this thread (the tests drive dialogs with it).</summary>
    public static class Modal
    {
        public static void WhenShown(Action<Form> act, Func<Form, bool> match = null)
        {
            var known = Application.OpenForms.Cast<Form>().ToList();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !known.Contains(f) && f.Visible && (match == null || match(f)));
                if (form == null)
                    return;
                timer.Stop();
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        public static T Find<T>(Control parent, Func<T, bool> match = null) where T : Control
            => All(parent).OfType<T>().FirstOrDefault(c => match == null || match(c));

        public static System.Collections.Generic.IEnumerable<Control> All(Control parent)
            => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }
}
