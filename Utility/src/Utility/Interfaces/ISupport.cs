/*
 * Declares a WCF contract for remote support. It returns screenshots as strings, gets, sets and
 * clears the clipboard, sends key presses and Unicode characters, and moves and clicks the mouse.
 * Every pointer call has two forms: one takes a ScreenQuality, and its H264 twin takes a maximum
 * screen size instead.
 */
using System.ServiceModel;
using Utility.Enums;

namespace Utility.Interfaces
{
    [ServiceContract]
    public interface ISupport
    {
        // Screenshot
        [OperationContract]
        string GetScreenShot(ScreenQuality RSQuality, int screenRotation);
        [OperationContract]
        string GetClipboardText();
        [OperationContract]
        void ClearClipboard();
        [OperationContract]
        void SetClipboard(string text);
        // Keyboard
        [OperationContract]
        void KeyDown(string keyCode);
        /// <summary>
        /// Key presses are split into down and up calls, so a held key spans two calls. keyCode
        /// travels as a string.
        /// </summary>
        [OperationContract]
        void KeyUp(string keyCode);
        // Mouse Click
        [OperationContract]
        void RightClick(int x, int y, ScreenQuality RSQuality);

        /// <summary>
        /// The H264 variants pass maxScreenSize in place of the ScreenQuality that RightClick
        /// takes, so the coordinates come with a size bound rather than a quality level.
        /// </summary>
        [OperationContract]
        void RightClickH264(int x, int y, int maxScreenSize);
        [OperationContract]
        void ClickDown(int x, int y, ScreenQuality RSQuality);

        [OperationContract]
        void ClickDownH264(int x, int y, int maxScreenSize);
        [OperationContract]
        void ClickUp(int x, int y, ScreenQuality RSQuality);

        [OperationContract]
        void ClickUpH264(int x, int y, int maxScreenSize);
        [OperationContract]
        void MouseMove(int x, int y, ScreenQuality RSQuality);

        [OperationContract]
        void MouseMoveH264(int x, int y, int maxScreenSize);
        /// <summary>
        /// Unlike KeyDown and KeyUp, this call takes its key code as an int.
        /// </summary>
        [OperationContract]
        void HandleUnicodeChars(int keyCode);
    }
}
