/*
 * Adds existence checks for Rebex FTP clients that ask for a remote file's length and treat any
 * thrown exception as "not found". Also adds an async wrapper for the SFTP current-directory
 * query. Both checks log through the shared class logger.
 */
using NLog;
using Rebex.Net;
using System;
using System.Threading.Tasks;

namespace Motoscan.Infrastructure.Services
{
    public static class RebexFtpExtensions
    {
        static Logger Logger= LogManager.GetCurrentClassLogger();

        public static bool FileExists2(this IFtp ftp,string filename)
        {
            try {
                // The returned length is discarded. Only whether the call throws decides the
                // result, so any exception, not only a missing file, gives false.
                ftp.GetFileLength(filename);
                return true;
                }
             catch(Exception ex) 
                {   
                //wird ignoriert weil false zurückgegeben
                // File exists nicht
                    Logger.Debug(ex, "Checking file exist. Exception is OK!");
                    return false;
                }
            }



        public static async Task<string> GetCurrentDirectoryAsync(this Sftp sftp)
        {
            // Task.Run runs the blocking call on a thread-pool thread.
            return   await Task.Run(() => sftp.GetCurrentDirectory());
        }

        public static async Task<bool> FileExists2Async(this  IFtp ftp, string filename)
        {
            try
            {      
                // Exceptions from the awaited call surface here and reach the catch below,
                // matching FileExists2.
                await ftp.GetFileLengthAsync(filename, null);
                return true;
            }
            catch (Exception ex)
            {
                //wird ignoriert weil false zurückgegeben
                // File exists nicht
                Logger.Debug(ex, "Checking file exist. Exception is OK!");
                return false;
            }
        }




    }




}
