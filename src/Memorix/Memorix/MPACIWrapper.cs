/*
 * Connects a Windows Forms form to the native mpaci.dll library: it starts and stops the library,
 * sets its pause and tracking-status display, and passes it a list of the form's child controls
 * with their sizes. RegisterForm walks the form's child windows into a shared static list, copies
 * that list to an array, registers Callback and hands the array to the library. The library later
 * reports events with param1 used as an index into the same list. A click event becomes a
 * left-button down and up pair sent to the matching control window.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Memorix {
    public static class MPACIWrapper {

        //
        // Local types / variables / functions
        //
        private delegate bool EnumChildDelegate(IntPtr hwnd, int lParam);
        private delegate void MPACICallbackDelegate(int message, int param1, int param2);

        [StructLayout(LayoutKind.Sequential)]
        private struct MPACI_ControlData {
            /// <summary>
            /// EnumChildCallback always sets X and Y to 0, so each entry describes a control's own
            /// client area rather than its position on the form.
            /// </summary>
            public int X;
            public int Y;
            public int Width;
            public int Height;
            public IntPtr Hwnd;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT {
            public int Left;        // x position of upper-left corner
            public int Top;         // y position of upper-left corner
            public int Right;       // x position of lower-right corner
            public int Bottom;      // y position of lower-right corner
        }

        private const int MPACI_TYPE_CONTROLDATA       = 1;
        private const int MPACI_SUCCESS                = 1;
        private const int MPACI_FAIL                   = 0;

        private const int MPACI_MSG_CLICK              = 1;
        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_LBUTTONUP = 0x202;
        private const int MPACI_MSG_QUIT               = 2;
        private const int MPACI_MSG_GAZE_ENTER         = 3;
        private const int MPACI_MSG_GAZE_LEAVE         = 4;
        private const int MPACI_MSG_HIDE               = 5;
        private const int MPACI_MSG_SHOW               = 6;
        private const int MPACI_MSG_SHOW_SETTINGS      = 7;
        private const int MPACI_MSG_SHOW_VIEW          = 8;
        private const int MPACI_MSG_DWELLTIME          = 9;
        private const int MPACI_MSG_ACTIVE_EYE         = 10;
        private const int MPACI_MSG_INPUT_METHOD       = 11;

        /// <summary>
        /// Entries stay in enumeration order, and Callback reads them by index. The list must
        /// therefore match the array passed to MPACI_SetControls, and RegisterForm clears and
        /// rebuilds it on every call.
        /// </summary>
        private static List<MPACI_ControlData>  _controlList = new List<MPACI_ControlData>();
        private static Form _form;
        /// <summary>
        /// Holding the delegate in a static field keeps it reachable, so the garbage collector does
        /// not free it while native code can still call it.
        /// </summary>
        private static MPACICallbackDelegate _callbackDelegate;
        
        [DllImport("mpaci.dll")]
        static extern private int MPACI_Initialize();

        [DllImport("mpaci.dll")]
        static extern private int MPACI_Terminate();

        [DllImport("mpaci.dll")]
        static extern private int MPACI_SetControls(int type, MPACI_ControlData[] controlData, int controlCount);

        [DllImport("mpaci.dll")]
        static extern private int MPACI_SetMessageCallback(MPACICallbackDelegate callback);

        [DllImport("mpaci.dll")]
        static extern private int MPACI_SetTrackStatusVisible(bool visible);

        [DllImport("mpaci.dll")]
        static extern private int MPACI_SetPaused(bool paused);

        [DllImport("user32.dll")]
        static extern private bool EnumChildWindows(IntPtr hWndParent, EnumChildDelegate d, int lParam);

        [DllImport("user32.dll")]
        private static extern bool GetClientRect(IntPtr hWnd, ref RECT lpRect);

        [DllImport("user32.dll")]
        static extern private int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        
        [DllImport("user32.dll")]
        static extern private int PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        
        /// <summary>
        /// Returns true only when the native call returns MPACI_SUCCESS (1); MPACI_FAIL or any
        /// other value gives false.
        /// </summary>
        public static bool Initialize() {
            return (MPACI_Initialize() == MPACI_SUCCESS);
        }

        public static bool Terminate() {
            return (MPACI_Terminate() == MPACI_SUCCESS);
        }

        public static bool SetPauseState(bool paused) {
            return (MPACI_SetPaused(paused) == MPACI_SUCCESS);
        }

        public static bool SetTrackStatusState(bool visible) {
            return (MPACI_SetTrackStatusVisible(visible) == MPACI_SUCCESS);
        }

        public static void RegisterForm(Form f) {
            _form = f;
            _controlList.Clear();
            // EnumChildWindows calls EnumChildCallback once for each descendant window, nested
            // ones included, and fills _controlList before the array is built.
            EnumChildWindows(f.Handle, EnumChildCallback, 0); 
            MPACI_ControlData[] controls = new MPACI_ControlData[_controlList.Count];
            _controlList.CopyTo(controls);
            _callbackDelegate = new MPACICallbackDelegate(Callback);
            // The callback is registered before the controls, so it is in place when the library
            // learns the indexes it will report.
            MPACI_SetMessageCallback(_callbackDelegate);
            MPACI_SetControls(MPACI_TYPE_CONTROLDATA, controls, controls.Length);
        }

        private static bool EnumChildCallback(IntPtr hwnd, int lParam) {
            MPACI_ControlData c = new MPACI_ControlData();
            RECT rc = new RECT();
            // Client rectangles start at 0,0, so Right and Bottom give the size; a 200 by 30
            // button yields Width 200 and Height 30.
            GetClientRect(hwnd, ref rc);

            c.X = 0;
            c.Y = 0;
            c.Width  = rc.Right;
            c.Height = rc.Bottom;
            c.Hwnd = hwnd;
            // Controls wider than 1000 pixels get no entry. For example, a 1200-pixel-wide panel
            // is skipped, and every later control takes an index one lower than its enumeration
            // position.
            if (c.Width <= 1000) {
                _controlList.Add(c);
            }
            // Returning true asks EnumChildWindows to keep enumerating.
            return true;
        }

        private static void Callback(int message, int param1, int param2) {
            switch (message) {
                case MPACI_MSG_CLICK: {
                    // Indexes at or past the list's count are ignored.
                    if (param1 >= _controlList.Count) return; // check if array is valid
                    // SendMessage waits until the button-down is handled, while PostMessage only
                    // queues the button-up. With lParam 0, both report the point 0,0 in the
                    // control's client area.
                    SendMessage(_controlList[param1].Hwnd, WM_LBUTTONDOWN, 0, 0);
                    PostMessage(_controlList[param1].Hwnd, WM_LBUTTONUP, 0, 0);
                    break;
                }
                // The quit, gaze and dwell-time messages are accepted but do nothing, and other
                // values such as MPACI_MSG_HIDE match no case.
                case MPACI_MSG_QUIT:
                {
                    break;
                }
                case MPACI_MSG_GAZE_ENTER:
                {
                    break;
                }
                case MPACI_MSG_GAZE_LEAVE:
                {
                    break;
                }
                case MPACI_MSG_DWELLTIME:
                {
                    break;
                }
            }
        }
    }
}
