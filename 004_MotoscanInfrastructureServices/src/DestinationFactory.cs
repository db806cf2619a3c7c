/*
 * Builds a FileDestination (directory plus file name) from a root path and an ordered list of
 * layout column settings. CreateFileDestination can append the menu identifier as a subdirectory,
 * then calls GetFileName. GetFileName walks the columns in order, appending text for each
 * recognised setting type, and finally prefixes the identification. MakeDoubleBackslashEscape
 * converts written escape sequences in delimiter and static text into real control characters.
 * Nothing is shared between calls.
 */
using Cylario.Core.Model;
using TalsaVio.Settings.DataLayout;
using System;
using System.Collections.Generic;
using System.Text;

namespace Motoscan.Infrastructure.Services
{
    public class DestinationFactory
    {
        public static FileDestination CreateFileDestination(string deviceName, string identification, string rootPath, string pathDelimitor, string menuIdentifier, bool useIdentifierSubDirectory, List<ILayoutColumnSetting> columns )
        {
            // rootPath is used unchanged; if it is null and the subdirectory option is set,
            // EndsWith throws.
            var path =rootPath ;
            // The delimiter is added only when missing, so "C:\data" or "C:\data\" with "\" and
            // menu "M1" both give "C:\data\M1". No trailing delimiter follows the menu identifier.
            if (useIdentifierSubDirectory)
            {
                if(!path.EndsWith(pathDelimitor) )
                    path+=pathDelimitor ;

                path += menuIdentifier ;
            }

            var filename = GetFileName(deviceName, identification ,menuIdentifier, columns);

            return new FileDestination
            {
                Path= path,
                FileName=filename
            };



        }




        private static string GetFileName(string deviceName, string identification, string menuIdentifier, List<ILayoutColumnSetting> columns)
        {
            StringBuilder filename = new StringBuilder();
            

            // An exception from a non-date column ends the loop, but text appended so far is kept
            // and still gets the identification prefix.
            try
            {
                // Column order is filename order. A null list throws here and is swallowed, giving
                // the same result as an empty list.
                if (columns.Count > 0)
                {
                    foreach (var item in columns)
                    {
                        #region DateTimeNow
                        if (item is DateTimeNowColumnSetting)
                        {
                            try
                            {
                                var dt = item as DateTimeNowColumnSetting;
                                // UniversalTime converts the local current time to UTC before
                                // formatting. An invalid DateFormat throws inside the inner try,
                                // so only this column is skipped and the loop continues.
                                if (dt.UniversalTime)
                                    filename.Append(DateTime.Now.ToUniversalTime().ToString(dt.DateFormat));
                                else
                                    filename.Append(DateTime.Now.ToString(dt.DateFormat));
                            }
                            catch
                            {
                                //Falls hier bei Name-Zusammensetzung ein Fehler passiert ist,
                                //dann einfach nichts machen. DateTimeNowColumnSetting wird ignoriert
                            }
                        }
                        #endregion Ende DateTimeNow 

                        #region Creationname DateTime

                           // This block also formats the current time with the setting's
                           // DateFormat, exactly like the DateTimeNow block.
                           if (item is CreationDateTimeColumnSetting)
                            {
                                try
                                {
                                    var dt = item as CreationDateTimeColumnSetting ;
                                    if (dt.UniversalTime)
                                        filename.Append(DateTime.Now.ToUniversalTime().ToString(dt.DateFormat));
                                    else
                                        filename.Append(DateTime.Now.ToString(dt.DateFormat));
                                }
                                catch
                                {
                                //Falls hier bei Name-Zusammensetzung ein Fehler passiert ist,
                                //dann einfach nichts machen. CreationDateTimeColumnSetting wird ignoriert
                            }
                            }

                        #endregion Creationname DateTime 

                        #region DeviceIdentifier
                        if (item is DeviceIdentifierColumnSetting)
                        {
                            filename.Append(deviceName);
                        }

                        #endregion Device Identifie


                        #region MenuIdentifier
                        if (item is MenuIdentifierColumnSetting)
                        {
                            filename.Append(menuIdentifier);
                        }

                        #endregion Menu Identifier

                        #region DelimiterColumnSetting
                        if (item is DelimiterColumnSetting)
                        {
                            var delimt = item as DelimiterColumnSetting;

                            filename.Append(MakeDoubleBackslashEscape(delimt.Delimiter ));
                        }
                        #endregion Delimiter
                    
                        #region StaticTextColumnSetting
                        if (item is StaticTextColumnSetting)
                        {
                            var text = item as StaticTextColumnSetting;
                            filename.Append(MakeDoubleBackslashEscape(text.Text ));
                        }
                        #endregion StaticText

                    }
                }

                

            }
            catch { }

            //Dieser Identifier ist immer am Anfang
            if (!String.IsNullOrEmpty(identification))
                filename.Insert(0, identification+"_");

           // With identification "A7" and columns producing "M1-x", the result is "A7_M1-x". A
           // null or empty identification adds neither prefix nor underscore.
           return filename.ToString();
        }

        private static string MakeDoubleBackslashEscape(string text)
        {
            // Only the two-character sequences backslash-r, backslash-t and backslash-n are
            // converted, and null becomes empty. For example, "a\tb" typed with a literal
            // backslash becomes "a", a tab, then "b".
            return (text ?? "").Replace("\\r", "\r")
                .Replace("\\t", "\t")
                .Replace("\\n", "\n");
        }


    }
}
