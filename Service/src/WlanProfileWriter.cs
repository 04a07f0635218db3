/*
 * Opens a WLAN client handle, sets the EAP user data built by PayloadHelper for one profile on one
 * interface for all users, and then closes the handle. It returns the set call's result code, or
 * -1 when no handle was opened or an exception was logged.
 */
using System;
using LoggerdotNET;
using Utility.Common;
using Utility.Enums;
using Utility.Payload;

public sealed class WlanProfileWriter
{
    public static int SetProfileEapXml(Guid interfaceGuid, string profileName,
            string username, string password)
    {
        var result = -1;
        var negotiatedVersion = uint.MinValue;
        var clientHandle = IntPtr.Zero;
        try
        {
            Win32.WlanOpenHandle(2, IntPtr.Zero, ref negotiatedVersion, ref clientHandle);
            if (clientHandle != IntPtr.Zero)
            {
                string eapXml = PayloadHelper.GetEAPXml(profileName, username, password);
                result = Win32.WlanSetProfileEapXmlUserData(clientHandle, interfaceGuid, profileName, 
                                SetEapUserDataMode.WlanSetEaphostDataAllUsers, eapXml, IntPtr.Zero);
                // The handle is closed only on this path; an exception from the set call skips
                // this line.
                Win32.WlanCloseHandle(clientHandle, IntPtr.Zero);
            }
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }

        return result;
    }
}
