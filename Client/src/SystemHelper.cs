/*
 * Static helpers for the client: finding open windows, starting or stopping the Nix Windows
 * service, posting a server-path payload over HTTP and running database cleanup statements. Errors
 * in the service and HTTP helpers are logged rather than thrown.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceProcess;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using UIUtility;
using UIUtility.Models;
using UIUtility.Controls;
using SQLiteUtility;
using Utility.Common;
using Utility.Enums;
using Utility.IPC;
using Utility.Model;
using Utility.Settings;
using Utility.Payload;
using LoggerdotNET;
using Utility.Interfaces;

/// <summary>
/// 全局类
/// </summary>
public sealed class SystemHelper
{
    /// <summary>
    /// 通过控件名称查找窗口实例
    /// 格式：
    /// SystemHelper.FindWindowByName<MainWindow>("WidgetName");
    /// </summary>
    public static T FindWindowByName<T>(string name) where T : Window
    {
        // A blank name returns the first window of type T. Otherwise the name must match exactly,
        // case included. The result is null when nothing matches.
        if (!string.IsNullOrWhiteSpace(name))
        {
            return Application.Current.Windows.OfType<T>().FirstOrDefault(w => w.Name.Equals(name));
        }
        else
        {
            return Application.Current.Windows.OfType<T>().FirstOrDefault();
        }
    }

    /// <summary>
    /// 启动服务
    /// </summary>
    /// <param name="start"></param>
    public static void SetServiceRunning(bool start)
    {
        try
        {
            using (var sc = new ServiceController(AppConst.NixService))
            {
                if (start)
                {
                    sc.Start();
                    // WaitForStatus is called without a timeout, so this blocks until the service
                    // reports Running or Stopped. UpdateNixService calls it from a worker thread
                    // for that reason.
                    sc.WaitForStatus(ServiceControllerStatus.Running);
                }
                else
                {
                    sc.Stop();
                    sc.WaitForStatus(ServiceControllerStatus.Stopped);
                }
            }

        }
        catch (Exception ex)
        {
            // Errors such as a missing service, or starting one that is already running, are
            // logged, and the method returns normally.
            Logger.LogException(ex);
        }
    }

    public static async Task<string> PostPayloadAsync(string serverPath)
    {
        try
        {
            using (var client = new HttpClient())
            {
                var content = new StringContent(PayloadHelper.GetServerPathXml(serverPath), Encoding.UTF8, AppConst.XmlMimeType);
                var response = await client.PostAsync($"http://{AppConst.ServerUrl}:{AppConst.Port}{AppConst.PayloadUri}", content);

                // The body is returned whatever the HTTP status. Null means the request or the
                // read threw.
                return await response.Content.ReadAsStringAsync();
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return null;
    }

    /// <summary>
    /// 清除缓存
    /// </summary>
    public static void RunMaintenanceQueries()
    {
        //db - clean
        DBUtility.ExecuteQueryForUpdate(SQLStatement.DelJobData);
        DBUtility.ExecuteQueryForUpdate(SQLStatement.CleanTimeStamp);
        DBUtility.ExecuteQueryForUpdate(SQLStatement.DeleteAppUsageRecord);
        DBUtility.ExecuteQueryForUpdate(SQLStatement.DelTimeRemainedData);
        DBUtility.ExecuteQueryForUpdate(SQLStatement.DeleteAppUsageRecord);
    }
}
