// Stand-in for TestStack.White's mouse and keyboard (the UI automation library, which no registry serves): the members
// the functional tests (BrasaZa.FunctionalTests) call, through the Windows input API (user32).
using System;
using System.Runtime.InteropServices;
using System.Windows;
using TestStack.White.WindowsAPI;

namespace TestStack.White.WindowsAPI
{
    public static class KeyboardInput
    {
        /// <summary>Keys by their virtual-key codes.</summary>
        public enum SpecialKeys : byte
        {
            /// <summary>
            /// Only these four keys exist in this stub, whereas TestStack.White's SpecialKeys lists
            /// many more keys.
            /// </summary>
            RETURN = 0x0D,
            SHIFT = 0x10,
            CONTROL = 0x11,
            DELETE = 0x2E,
        }
    }
}

namespace TestStack.White.InputDevices
{
    public class Mouse
    {
        private const uint LeftDown = 0x0002, LeftUp = 0x0004, RightDown = 0x0008, RightUp = 0x0010;

        public static readonly Mouse Instance = new Mouse();

        /// <summary>The pointer's position on the screen.</summary>
        public Point Location
        {
            get
            {
                GetCursorPos(out var point);
                return new Point(point.X, point.Y);
            }
            set => SetCursorPos((int)value.X, (int)value.Y);
        }

        public void Click(Point point)
        {
            Location = point;
            Press(LeftDown, LeftUp);
        }

        public void DoubleClick(Point point)
        {
            Click(point);
            Press(LeftDown, LeftUp);
        }

        public void RightClick(Point point)
        {
            Location = point;
            Press(RightDown, RightUp);
        }

        private static void Press(uint down, uint up)
        {
            mouse_event(down, 0, 0, 0, UIntPtr.Zero);
            mouse_event(up, 0, 0, 0, UIntPtr.Zero);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct CursorPoint
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out CursorPoint point);

        [DllImport("user32.dll")]
        private static extern bool SetCursorPos(int x, int y);

        [DllImport("user32.dll")]
        private static extern void mouse_event(uint flags, int dx, int dy, uint data, UIntPtr extraInfo);
    }

    /// <summary>Keys go to the window that has the keyboard focus.</summary>
    public class Keyboard
    {
        private const uint KeyUp = 0x0002;

        public static readonly Keyboard Instance = new Keyboard();

        public void HoldKey(KeyboardInput.SpecialKeys key) => keybd_event((byte)key, 0, 0, UIntPtr.Zero);

        public void LeaveKey(KeyboardInput.SpecialKeys key) => keybd_event((byte)key, 0, KeyUp, UIntPtr.Zero);

        public void PressSpecialKey(KeyboardInput.SpecialKeys key)
        {
            HoldKey(key);
            LeaveKey(key);
        }

        /// <summary>Types the text, a key (with Shift where the character needs it) a character.</summary>
        public void Enter(string text)
        {
            foreach (var character in text)
            {
                var key = VkKeyScan(character);
                var shift = (key & 0x100) != 0;
                if (shift) HoldKey(KeyboardInput.SpecialKeys.SHIFT);
                keybd_event((byte)key, 0, 0, UIntPtr.Zero);
                keybd_event((byte)key, 0, KeyUp, UIntPtr.Zero);
                if (shift) LeaveKey(KeyboardInput.SpecialKeys.SHIFT);
            }
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern short VkKeyScan(char character);

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte key, byte scan, uint flags, UIntPtr extraInfo);
    }
}
