/*
 * Writes one error log line that joins an operation description with an exception's message and,
 * when present, its direct inner exception's message.
 */
using System;

namespace GarvaNia
{
    public class ErrorLogHelper
    {
        /// <summary>
        /// log the error using log4net
        /// </summary>
        /// <param name="operationMsg">description of the operation</param>
        /// <param name="ex">the exception raised up</param>
        public static void LogErrorMsg(string operationMsg, Exception ex)
        {
            string msg = "    Error message:" + ex.Message;

            if (ex.InnerException != null)
            {
                // Only the first level of inner exception is included.
                msg += "    " + ex.InnerException.Message;
            }

            GlobalVars.ErrorLogger.Error(operationMsg + msg);
        }
    }
}
