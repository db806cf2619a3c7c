using System;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;
using Motoscan.Preferences;
using Motoscan.Services;
using NLog;

namespace Motoscan
{
    /// <summary>
    /// Managed application global information. This class is the gateway for all the application objects.
    /// There are events that are subscribed to catch unhandle exceptions to log and send to NLog target. 
    /// Also include methods for initialization of the objects used globally in the app.
    /// </summary>
    [Application]
    internal class MotoscanApplication : Application
    {
        private static readonly object SyncRoot = new object();
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static Motoscan.Preferences.Motoscan _instance;
        private static ZebraRFIDSingleTagScanner _zebraRfidSingleTagScanner;

        public static ZebraRFIDSingleTagScanner ZebraRfidSingleTagScanner
        {
            get
            {
                if (_zebraRfidSingleTagScanner == null)
                {
                    // Created lazily on first read, with an empty string and null, unless the
                    // setter has already assigned one.
                    _zebraRfidSingleTagScanner = new ZebraRFIDSingleTagScanner("", null);
                }

                return _zebraRfidSingleTagScanner;
            }
            set => _zebraRfidSingleTagScanner = value;
        }

        public MotoscanApplication(IntPtr handle, JniHandleOwnership ownerShip) : base(handle, ownerShip)
        {
            // Registered in the constructor, before OnCreate, so failures during startup are
            // logged too.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
        }

        public override void OnLowMemory()
        {
            // Only logs the warning; nothing is released here.
            Logger.Warn("On low memory");
        }


        private static void TaskSchedulerOnUnobservedTaskException(object sender,
            UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
            Logger.Error(unobservedTaskExceptionEventArgs.Exception, "Unhandled Thread Exception");
            // Marking the exception as observed stops it from being raised again once it has been
            // logged.
            unobservedTaskExceptionEventArgs.SetObserved();
        }

        private static void CurrentDomainOnUnhandledException(object sender,
            UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // If ExceptionObject is not an Exception, the cast yields null and only the message is
            // logged.
            Logger.Error(unhandledExceptionEventArgs.ExceptionObject as Exception, "Unhandled UI Exception");
        }

        /// <summary>
        /// Get the single instance created when the app starts, to use in all activities.
        /// This should be available to all the activities in the app.
        /// </summary>
        public static Motoscan.Preferences.Motoscan MotoscanInstance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                    }
                }

                // Returns null until OnCreate has set the instance.
                return _instance;
            }
        }

        /// <summary>
        /// Android app created start MotoscanApplication
        /// </summary>
        public override void OnCreate()
        {
            // Created once per process here; every MotoscanInstance read depends on it.
            _instance = new Motoscan.Preferences.Motoscan(ApplicationContext);
            base.OnCreate();
        }
    }
}
