/*
 * Describes the logon autostart entry that starts the launcher minimized, and removes a task of
 * the same name from the Windows Task Scheduler root folder.
 */
using AbAutostartManager;
using AbAutostartManager.Enum;
using AbAutostartManager.Model;
using AbCommons.Helper;
using AbCommons.Models;
using Microsoft.Win32.TaskScheduler;
using Schirmfoto.Commons.Model;

namespace Schirmfoto.Commons.Helper
{
    public class TaskSchedulerHelper
    {
        public static AutostartTaskSchedulerEntry GetTaskSchedulerEntry(AppInformation appInformation)
        {
            return
                AutostartEntryFactory
                    .GetAutostartTaskSchedulerEntry(
                        appInformation,
                        StringConstants.AutostartTaskName,
                        ApplicationPathHelper.GetAbLauncherPath(appInformation),
                        "-minimized",
                        triggerType: StartTrigger.AtLogon);
        }

        public static void RemoveOldTaskSchedulerEntry()
        {
            try
            {
                using TaskService service = new TaskService();
                // The true flag makes a missing task throw; the empty catch swallows that and any
                // other scheduler error, so removal is best effort.
                service.RootFolder.DeleteTask(StringConstants.AutostartTaskName, true);
            }
            catch
            {
            }
        }
    }
}
