/*
 * Holds process-wide error state: an error enum, a static list that components append to instead
 * of throwing, and a shared file logger.
 */
using System;
using System.Collections.Generic;
using GenieLog;

namespace BurnMedia
{
    static class EnumCont
    {
        /// <summary>
        /// Members take values from 0 in declaration order, and XMLDataBurner.WriteXML writes the
        /// int value of the first recorded error, so reordering or inserting members changes
        /// reported codes; FORMATING_ERROR, for example, is 13.
        /// </summary>
        public enum ErrorType
        {
            INVALID_SENT_ARGS,
            INPUT_XML_FILE_ERROR,
            INVALID_XML_DATA_FILE,
            DISC_WRITE_OBJECT_FAILURE,
            XML_WRITER_ERROR,
            FORMAT_BEFOR_BURN_EXCEPTION,
            DISC_INIT_ERROR,
            MULTI_SESSION_INIT_ERROR,
            BURINING_ERROR,
            MULTI_SESSION_ERROR,
            UNKNOWN_ERROR,
            MEDIA_FILE_SYSTEM_ERROR,
            GUI_REPORTING_ERROR,
            FORMATING_ERROR,
            AFTER_COMPLETE_ERROR,
            DEVICE_DETECTION_ERROR,
            DEVICE_PATH_DETECTION_ERROR,
            DEVICE_INFO_DETECTION_ERROR,
            MEDIA_DETECTION_ERROR,
            DEVICE_NOT_FOUND_ERROR,
            SPACE_OVERFLOW_ERROR,
            Media_NOT_SUPPRTED,
        }

        /// <summary>
        /// Nothing here clears it, so it accumulates for the process lifetime; it is a plain List
        /// without locking, although worker threads append to it too.
        /// </summary>
        public static List<EnumCont.ErrorType> Errors = new List<ErrorType>();

        /// <summary>
        /// Writes to ErrorLog.txt in the application base directory.
        /// </summary>
        public static Logger ologger = new Logger("mediaBurner", new LogSettings(true, LogActionType.Initialization, AppDomain.CurrentDomain.BaseDirectory + "\\ErrorLog.txt",true,true,true));
    }
}
