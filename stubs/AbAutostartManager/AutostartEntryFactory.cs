// Stand-in for the maker's autostart library, which is not served: a Windows scheduled task through the TaskScheduler package.
using System;
using System.IO;
using System.Security.Principal;
using AbAutostartManager.Enum;
using AbAutostartManager.Model;
using AbCommons.Models;
using Microsoft.Win32.TaskScheduler;

namespace AbAutostartManager.Enum
{
    public enum StartTrigger
    {
        AtLogon
    }
}

namespace AbAutostartManager.Model
{
    public class AutostartTaskSchedulerEntry
    {
        private readonly AppInformation _appInformation;
        private readonly string _name;
        private readonly string _path;
        private readonly string _arguments;
        private readonly StartTrigger _triggerType;

        public AutostartTaskSchedulerEntry(AppInformation appInformation, string name, string path, string arguments, StartTrigger triggerType)
        {
            _appInformation = appInformation;
            _name = name;
            _path = path;
            _arguments = arguments;
            _triggerType = triggerType;
        }

        public bool IsAutostartEnabled
        {
            get
            {
                using var service = new TaskService();
                return service.GetTask(_name) != null;
            }
        }

        public void CreateEntry()
        {
            using var service = new TaskService();
            var definition = service.NewTask();
            definition.RegistrationInfo.Description = _appInformation.Title;
            definition.Triggers.Add(_triggerType switch
            {
                StartTrigger.AtLogon => new LogonTrigger { UserId = WindowsIdentity.GetCurrent().Name },
                _ => throw new NotSupportedException(_triggerType.ToString())
            });
            definition.Actions.Add(new ExecAction(_path, _arguments, Path.GetDirectoryName(_path)));
            service.RootFolder.RegisterTaskDefinition(_name, definition);
        }

        public void DeleteEntry()
        {
            using var service = new TaskService();
            service.RootFolder.DeleteTask(_name, false);
        }
    }
}

namespace AbAutostartManager
{
    public static class AutostartEntryFactory
    {
        public static AutostartTaskSchedulerEntry GetAutostartTaskSchedulerEntry(AppInformation appInformation, string name, string path, string arguments, StartTrigger triggerType) =>
            new AutostartTaskSchedulerEntry(appInformation, name, path, arguments, triggerType);
    }
}
