/*
 * xUnit tests for MPACIWrapper: one feeds gaze input through a temporary file named by the
 * MPACI_INPUT environment variable and counts clicks on a form's controls, the other checks that
 * each control call reports success.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Memorix.Tests {
    public class MPACIWrapperTests {

        [Fact]
        public void GazeClickFiresTheClickOfRegisteredControlsOnly() {
            string input = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("MPACI_INPUT", input);
            int[] clicks = new int[3];
            Form form = new Form();
            for (int i = 0; i < 3; i++) {
                Control c = i < 2 ? (Control)new Button() : new Panel();
                c.SetBounds(10 + i * 90, 10, i < 2 ? 80 : 1200, 80);
                // A per-iteration copy of i, so each handler counts into its own slot.
                int n = i;
                c.Click += delegate { clicks[n]++; };
                form.Controls.Add(c);
            }
            form.Show();
            Assert.True(MPACIWrapper.Initialize());
            MPACIWrapper.RegisterForm(form);
            File.WriteAllText(input, "1 1 0\n1 2 0\n1 0 0\n3 0 0\n1 1 0\n");
            Stopwatch watch = Stopwatch.StartNew();
            // Pumps window messages for three seconds so the click handlers can run on this
            // thread.
            while (watch.ElapsedMilliseconds < 3000) {
                Application.DoEvents();
            }
            // Expects one click on the first button, two on the second and none on the panel.
            Assert.Equal(new int[] { 1, 2, 0 }, clicks);
            Assert.True(MPACIWrapper.Terminate());
            form.Close();
        }

        [Fact]
        public void TrackerReportsSuccess() {
            Assert.True(MPACIWrapper.Initialize());
            Assert.True(MPACIWrapper.SetPauseState(true));
            Assert.True(MPACIWrapper.SetTrackStatusState(true));
            Assert.True(MPACIWrapper.Terminate());
        }
    }
}
