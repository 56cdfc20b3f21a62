/*
 * Starts the eye tracker through MPACIWrapper, then builds a window of three card buttons and two
 * check boxes that switch the tracker's pause and track-status states. The form is registered with
 * the wrapper once it is shown, and the tracker is terminated when it closes.
 */
using System;
using System.Windows.Forms;

namespace Memorix {
    static class Program {
        [STAThread]
        static void Main() {
            // If the tracker fails to start, the program stops here without opening a window.
            if (!MPACIWrapper.Initialize()) {
                Console.WriteLine("The eye tracker could not be started.");
                return;
            }
            Form form = new Form();
            form.Text = "Memorix";
            foreach (string text in new string[] { "Card 1", "Card 2", "Card 3" }) {
                Button card = new Button();
                card.Text = text;
                // Placement comes from the current control count, so the cards sit at x = 10, 100
                // and 190.
                card.SetBounds(10 + form.Controls.Count * 90, 10, 80, 80);
                card.Click += delegate { Console.WriteLine(card.Text + " clicked"); };
                form.Controls.Add(card);
            }
            CheckBox pause = new CheckBox();
            pause.Text = "Pause";
            pause.SetBounds(10, 100, 120, 24);
            pause.CheckedChanged += delegate { MPACIWrapper.SetPauseState(pause.Checked); };
            form.Controls.Add(pause);
            CheckBox trackStatus = new CheckBox();
            trackStatus.Text = "Track status";
            trackStatus.SetBounds(140, 100, 120, 24);
            trackStatus.CheckedChanged += delegate { MPACIWrapper.SetTrackStatusState(trackStatus.Checked); };
            form.Controls.Add(trackStatus);
            form.Shown += delegate { MPACIWrapper.RegisterForm(form); };
            form.FormClosed += delegate { MPACIWrapper.Terminate(); };
            Application.Run(form);
        }
    }
}
