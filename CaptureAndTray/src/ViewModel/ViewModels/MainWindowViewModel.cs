using AbCommons.Interfaces;
using AbCommons.ViewModels;
using AbDefault.ViewModel.ViewModels.Settings;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AbNotification.Interface;
using AbNotification.Model;
using CaptureAndTray.Helper;
using CaptureAndTray.Model;
using CaptureAndTray.Model.Messages;
using CaptureAndTray.View.Controls;
using CaptureAndTray.View.Windows;
using Easy.MessageHub;
using Schirmfoto.Commons.Helper;
using Schirmfoto.Commons.Model;

namespace CaptureAndTray.ViewModel.ViewModels
{
    public class MainWindowViewModel : BaseViewModel
    {
        private readonly IAbLog _log;
        private readonly IMessageHub _messageHub;


        public bool IsDebug
        {
            get
            {

#if DEBUG
                return true;
#else
                return false;
#endif
            }
        }



        public MainWindowViewModel(IAbLog log, IMessageHub messageHub)
        {
            _log = log;
            _messageHub = messageHub;

            SubscribeToMessages();
        }

        protected virtual void SubscribeToMessages()
        {

        }
    }
}
