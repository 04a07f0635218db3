/*
 * Defines the message codes, permission levels and screen quality settings used by remote
 * sessions. RSMessage gives every code an explicit int, grouped by prefix: protocol and commands
 * 0–6, remote screen 7–22, primary camera 23–29, keyboard 30, file system 31–35, clipboard 36–38,
 * touch 39–54, process 55–59, shell 60–62, and None 63.
 */
namespace Utility.Enums
{
    /// <summary>
    /// Because the numbers are explicit, they stay fixed if members are moved. A new code needs a
    /// fresh number, since reusing one would make two names share a value.
    /// </summary>
    public enum RSMessage : int
    {
        ProtocolVersion_VersionNumber = 0,
        Command_Stop                  = 1,
        Command_HeartBeat             = 2,
        Command_Restart               = 3,
        Command_CtrlAltDel            = 4,
        Security_AcceptenceMessage    = 5,
        Security_Passcode             = 6,


        RemoteScreen_AsyncUpdate      = 7,
        RemoteScreen_SyncUpdate       = 8,
        RemoteScreen_H264_SyncUpdate  = 9,
        RemoteScreen_StopSending      = 10,
        RemoteScreen_ScreenAck        = 11,
        RemoteScreen_CompressPercent  = 12,
        RemoteScreen_UpdateDelay      = 13,
        RemoteScreen_Compression      = 14,
        RemoteScreen_H264Compression  = 15,
        RemoteScreen_MaxSize          = 16,
        RemoteScreen_Rotate           = 17,
        RemoteScreen_Scale            = 18,
        RemoteScreen_Skew             = 19,
        RemoteScreen_ImageType        = 20,
        RemoteScreen_Play             = 21,
        RemoteScreen_Pause            = 22,

        CameraPrimary_AsyncUpdate     = 23,
        CameraPrimary_SyncUpdate      = 24,
        CameraPrimary_StopSending     = 25,
        CameraPrimary_ScreenAck       = 26,
        CameraPrimary_CompressPercent = 27,
        CameraPrimary_UpdateDelay     = 28,
        CameraPrimary_JpegCompression = 29,

        Keyboard_Key                  = 30,

        FileSystem_List               = 31,
        FileSystem_Download           = 32,
        FileSystem_Upload             = 33,
        FileSystem_ResumeUpload       = 34,
        FileSystem_Open               = 35,

        ClipBoard_SetCipboard         = 36,
        ClipBoard_GetCipboard         = 37,
        ClipBoard_ClearClipBoard      = 38,

        Touch_Down                    = 39,
        Touch_Up                      = 40,
        Touch_Move                    = 41,
        Touch_Click                   = 42,
        Touch_LongPress               = 43,
        Touch_SwipeLeft               = 44,
        Touch_SwipeDown               = 45,
        Touch_SwipeUp                 = 46,
        Touch_SwipeRight              = 47,
        Swipe                         = 48,


        /// <summary>
        /// The H264 touch codes do not follow the order of the plain ones. Touch_Up_H264 is 49 and
        /// Touch_Down_H264 is 50, while Touch_Down is 39 and Touch_Up is 40.
        /// </summary>
        Touch_Up_H264                    = 49,
        Touch_Down_H264                  = 50,
        Touch_Move_H264                  = 51,
        Touch_Click_H264                 = 52,
        Touch_LongPress_H264             = 53,
        Swipe_H264                       = 54,

        Process_List=55,
        Process_Kill=56,
        Process_KillAll=57,
        Process_Restart=58,
        Process_RestartAll=59,

        Shell_Start = 60,
        Shell_Command = 61,
        Shell_Exit = 62,
        /// <summary>
        /// None takes the value after the last real code, 63.
        /// </summary>
        None                          = 63
    }

    /// <summary>
    /// Implicit values run from Allow 0 through DATA 5, so Allow is the default value.
    /// </summary>
    public enum RSPermission
    {
        Allow,
        Deny,
        Prompt,
        FULL,
        VIEW,
        DATA
    }

    /// <summary>
    /// Explicit values run from LOW 0 to HIGH 2. ISupport passes this value with pointer
    /// coordinates.
    /// </summary>
    public enum ScreenQuality
    {
        LOW = 0,
        MEDIUM = 1,
        HIGH = 2
    }
}
