/*
 * A WPF base window that the user drags with the left mouse button, and that docks to screen
 * edges. When the cursor leaves a docked window, it slides almost entirely off-screen, and it
 * slides back when the cursor returns. OnLocationChanged records which edge or corner the window
 * touches. A 50 ms timer polls the cursor and calls ShowWindow or HideWindow. Those two methods
 * read the recorded edge and share the _IsHidden flag, which keeps repeated ticks from moving the
 * window again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace Solredex.CC.MainWindowContorl
{
    public class BaseMainWindow : Window
    {
        /// <summary>
        /// Win32 call returning the cursor position in physical screen pixels; it returns false on
        /// failure.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool GetCursorPos(out POINT pt);

        /// <summary>
        /// Width in device-independent units of the strip left on screen when hidden; the cursor
        /// must reach this strip to bring the window back.
        /// </summary>
        private const int BORDER = 3;
        /// <summary>
        /// Cursor polling interval in milliseconds.
        /// </summary>
        private const int AUTOHIDETIME = 50;

        private Location _Location;
        private bool _IsHidden = false;
        private DispatcherTimer _AutoHideTimer;

        public BaseMainWindow()
        {
            this.MouseDown += BaseMainWindow_MouseDown;
            // DispatcherTimer ticks on the UI thread, so the tick handler can set Left and Top
            // directly; it starts here and runs for the window's lifetime.
            _AutoHideTimer = new DispatcherTimer();
            _AutoHideTimer.Interval = TimeSpan.FromMilliseconds(AUTOHIDETIME);
            _AutoHideTimer.Tick += AutoHideTimer_Tick;
            _AutoHideTimer.Start();
        }

        private void BaseMainWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is only valid while the left button is down, hence the check above.
                this.DragMove();
            }
        }

        private void AutoHideTimer_Tick(object sender, EventArgs e)
        {
            POINT pt;
            // On failure this tick is skipped and the window stays as it is.
            if (!GetCursorPos(out pt))
                return;

            // GetCursorPos gives physical pixels; Left, Top and the sizes are device-independent units.
            DpiScale dpi = VisualTreeHelper.GetDpi(this);
            // Example: at 150% scaling (DpiScaleX 1.5), physical x 300 becomes 200 units.
            double x = pt.x / dpi.DpiScaleX;
            double y = pt.y / dpi.DpiScaleY;

            // Inclusive bounds test against the current position; while hidden, only the BORDER
            // strip is on screen, so only that strip can catch the cursor.
            if (x >= this.Left && x <= this.Left + ActualWidth && y >= this.Top && y <= this.Top + ActualHeight)
                ShowWindow();
            else
                HideWindow();
        }


        protected override void OnLocationChanged(EventArgs e)
        {
            // While hidden, moves made by HideWindow and ShowWindow also raise this event;
            // skipping them keeps the edge recorded before hiding.
            if (!_IsHidden)
            {
                // Corners are tested before single edges, so a window with Top <= 0 and Left <= 0
                // becomes LeftTop rather than Top. Bounds use the WorkArea width and height only,
                // not its offset.
                if (this.Top <= 0 && this.Left <= 0)
                    _Location = Location.LeftTop;
                else if (this.Top <= 0 && this.Left > SystemParameters.WorkArea.Width - this.ActualWidth)
                    _Location = Location.RightTop;
                else if (this.Left <= 0 && this.Top >= SystemParameters.WorkArea.Height - this.ActualHeight)
                    _Location = Location.LeftBottom;
                else if (this.Top >= SystemParameters.WorkArea.Height - this.ActualHeight && this.Left >= SystemParameters.WorkArea.Width - this.ActualWidth)
                    _Location = Location.RightBottom;
                else
                    if (this.Top <= 0)
                        _Location = Location.Top;
                    else if (this.Left <= 0)
                        _Location = Location.Left;
                    else if (this.Left > SystemParameters.WorkArea.Width - this.ActualWidth)
                        _Location = Location.Right;
                    else if (this.Top >= SystemParameters.WorkArea.Height - this.ActualHeight)
                        _Location = Location.Bottom;
                    else
                        _Location = Location.None;
            }
            base.OnLocationChanged(e);
        }

        /// <summary>
        /// Does nothing unless hidden, or when _Location is None. Each case moves the window first
        /// and clears _IsHidden afterwards, so the resulting location events are still skipped by
        /// OnLocationChanged.
        /// </summary>
        private void ShowWindow()
        {
            if (_IsHidden)
            {
                switch (_Location)
                {
                    case Location.Top:
                        this.Top = 0;
                        this._IsHidden = false;
                        // Forces a layout pass so the Actual sizes are current after the move.
                        this.UpdateLayout();
                        break;
                    case Location.LeftTop:
                        this.Top = 0;
                        this.Left = 0;
                        this._IsHidden = false;
                        this.UpdateLayout();
                        break;
                    case Location.RightTop:
                        this.Left = SystemParameters.WorkArea.Width - this.ActualWidth;
                        this.Top = 0;
                        this._IsHidden = false;
                        this.UpdateLayout();
                        break;
                    case Location.Left:
                        this.Left = 0;
                        this._IsHidden = false;
                        this.UpdateLayout();
                        break;
                    case Location.Right:
                        this.Left = SystemParameters.WorkArea.Width - this.ActualWidth;
                        this._IsHidden = false;
                        this.UpdateLayout();
                        break;
                    case Location.Bottom:
                        this.Top = SystemParameters.WorkArea.Height - this.ActualHeight;
                        this._IsHidden = false;
                        this.UpdateLayout();
                        break;
                    case Location.LeftBottom:
                        this.Left = 0;
                        this._IsHidden = false;
                        this.UpdateLayout();
                        break;
                    case Location.RightBottom:
                        this.Left = SystemParameters.WorkArea.Width - this.ActualWidth;
                        this._IsHidden = false;
                        this.UpdateLayout();
                        break;
                }
            }
        }

        /// <summary>
        /// Does nothing if already hidden, or when _Location is None. Example: a 200-unit-tall
        /// window docked Top gets Top = 3 - 200 = -197, leaving a 3-unit strip at the screen edge.
        /// </summary>
        private void HideWindow()
        {
            if (!_IsHidden)
            {
                switch (_Location)
                {
                    case Location.Top:
                        this.Top = BORDER - this.ActualHeight;
                        this._IsHidden = true;
                        break;
                    case Location.LeftTop:
                        this.Top = BORDER - this.ActualHeight;
                        this.Left = 0;
                        this._IsHidden = true;
                        break;
                    case Location.RightTop:
                        this.Left = SystemParameters.WorkArea.Width - this.ActualWidth;
                        this.Top = BORDER - this.ActualHeight;
                        this._IsHidden = true;
                        break;
                    case Location.Left:
                        this.Left = BORDER - this.ActualWidth;
                        this._IsHidden = true;
                        break;
                    case Location.Right:
                        // Right-side hiding keeps BORDER units visible at the work area's right
                        // edge, whatever the window width.
                        this.Left = SystemParameters.WorkArea.Width - BORDER;
                        this._IsHidden = true;
                        _AutoHideTimer.Start();
                        break;
                    case Location.Bottom:
                        this.Top = SystemParameters.WorkArea.Height - BORDER;
                        this._IsHidden = true;
                        break;
                    case Location.LeftBottom:
                        this.Left = BORDER - this.ActualWidth;
                        // Corner cases slide along one axis only; the other axis is pinned to its
                        // edge.
                        this.Top = SystemParameters.WorkArea.Height - this.ActualHeight;
                        this._IsHidden = true;
                        break;
                    case Location.RightBottom:
                        this.Left = SystemParameters.WorkArea.Width - BORDER;
                        this.Top = SystemParameters.WorkArea.Height - this.ActualHeight;
                        this._IsHidden = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Mirrors the Win32 POINT layout of two 32-bit ints, filled by GetCursorPos.
        /// </summary>
        public struct POINT
        {
            public int x;
            public int y;

            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// Edge or corner the window is docked to; None means not docked, and neither ShowWindow
        /// nor HideWindow moves it then.
        /// </summary>
        enum Location
        {
            None,
            Top,
            Left,
            Right,
            LeftTop,
            RightTop,
            Bottom,
            LeftBottom,
            RightBottom,
        }
    }
}
