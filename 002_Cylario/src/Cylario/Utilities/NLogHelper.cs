/*
 * Returns the path of the first file target in the NLog configuration, rendered with an Info-level
 * event to fill layout values, or an empty string if none.
 */
using System.Linq;
using NLog;
using NLog.Targets;

namespace Cylario.Utilities
{
    class NLogHelper
    {
        public static string GetLogFile()
        {
            var fileTarget = LogManager.Configuration.AllTargets.FirstOrDefault(t => t is FileTarget) as FileTarget;
            if (fileTarget != null)
            {
                return fileTarget.FileName.Render(new LogEventInfo { Level = LogLevel.Info });
            }

            return string.Empty;
        }
    }
}
