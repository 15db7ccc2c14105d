/*
 * What shared code asks of a platform: actions start by number and service code, and their results
 * come back only through the events.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CloudMaster.Interfaces
{
    public interface IService
    {
        event EventHandler<object> OnCloudRailServiceInitCaller;
        event EventHandler<bool> OnLogout;
        event EventHandler<object> OnActionCompletionResult;
        event EventHandler<bool> OnActionResponse;
        event EventHandler<long[]> OnTransferProgress;
        /// <summary>
        /// Dep reads the current network state on each access.
        /// </summary>
        bool IsConnected { get; }
        void LoadSpaces(int s);
        void ExistApp();
        /// <summary>
        /// action: 0 list, 1 upload, 2 download, 3 delete, 4 share link, 8 log out
        /// </summary>
        void LoadAction(object data, int action, int service, long size);
        Task<List<string>> GetFileAsync();
        void StopAction(int service);
    }
}
