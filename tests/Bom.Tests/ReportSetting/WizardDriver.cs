using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Bom.Tests.ReportSetting
{
    /// <summary>
    /// Plays a user on the wizard's modal forms: each action is done on the next form that comes up
    /// (a page, then any message box it shows), from a timer of the form's own message loop.
    /// </summary>
    public static class WizardDriver
    {
        public static T Run<T>(Func<T> showsForms, params Action<Form>[] actions)
        {
            var pending = new Queue<Action<Form>>(actions);
            var handled = new HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !handled.Contains(f));
                if (top == null || pending.Count == 0)
                {
                    return;
                }

                handled.Add(top);
                // Run after the tick, so a message box the action opens gets ticks of its own.
                top.BeginInvoke(pending.Dequeue(), top);
            };
            timer.Start();
            try
            {
                return showsForms();
            }
            finally
            {
                timer.Dispose();
            }
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        public static void Click(Form form, string button)
        {
            Find<Button>(form, button).PerformClick();
        }

        /// <summary>Answers a message box with its button of that text.</summary>
        public static void Answer(Form box, string button)
        {
            box.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
        }
    }
}
