/*
 * Rebuilds a local exception from an Exception-type Command produced by ExceptionSerializer,
 * reading its eight payload slots by fixed position. The remote frames are formatted as text and
 * appended to the message. The exception is returned, not thrown, so the caller does the throwing.
 */
using System;
using System.Text;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    public class ExceptionThrower
    {
        public static Exception throwException(Command exceptionCommand)
        {
            int exceptionCode = (int) exceptionCommand.Payload[0];
            string commandString = (string) exceptionCommand.Payload[1];
            string exceptionType = (string) exceptionCommand.Payload[2];
            string exceptionMessage = (string) exceptionCommand.Payload[3];
            string stackTraceClasses = (string) exceptionCommand.Payload[4];
            string stackTraceMethods = (string) exceptionCommand.Payload[5];
            string stackTraceLines = (string) exceptionCommand.Payload[6];
            string stackTraceFiles = (string) exceptionCommand.Payload[7];
            string stackTrace = getLocalStackTrace(stackTraceClasses, stackTraceMethods, stackTraceLines, stackTraceFiles);
            // Activator picks the constructor that takes one string, so the message reads "message
            // \n   at Class.Method() in file:line N\n...".
            return (Exception) Activator.CreateInstance(getExceptionType(exceptionCode),
                exceptionMessage + " \n" + stackTrace);
        }

        private static string getLocalStackTrace(string stackTraceClasses, string stackTraceMethods, string stackTraceLines, string stackTraceFiles)
        {
            string[] stackTraceClass = stackTraceClasses.Split('|');
            string[] stackTraceMethod = stackTraceMethods.Split('|');
            string[] stackTraceLine = stackTraceLines.Split('|');
            string[] stackTraceFile = stackTraceFiles.Split('|');

            StringBuilder stackTrace = new StringBuilder();
            // The loop stops one short of the split count, so the final segment is never printed.
            // When the strings end in '|', that final segment is the empty one after it. The four
            // arrays are indexed together, so a shorter methods, lines or files list makes
            // indexing throw.
            for (int index = 0; index < stackTraceClass.Length-1; index++)
            {
                stackTrace.AppendFormat("   at {0}.{1}() in {2}:line {3}\n", stackTraceClass[index],
                    stackTraceMethod[index], stackTraceFile[index], stackTraceLine[index]);                
            }
            return stackTrace.ToString();
        }

        /// <summary>
        /// Reverses ExceptionSerializer.getExceptionCode. Because that map merges names, code 6
        /// comes back as IndexOutOfRangeException even for a remote NullReferenceException. Any
        /// unknown code gives a plain Exception.
        /// </summary>
        private static Type getExceptionType(int exceptionCode)
        {
            switch (exceptionCode)
            {
                case 1:
                    return typeof(System.IO.IOException);
                case 2:
                    return typeof(System.IO.FileNotFoundException);
                case 3:
                    return typeof(System.SystemException);
                case 4:
                    return typeof(System.ArithmeticException);
                case 5:
                    return typeof(System.ArgumentException);
                case 6:
                    return typeof(System.IndexOutOfRangeException);
                case 0:
                    return typeof(System.Exception);
                case 8:
                    return typeof(DivideByZeroException);
                default:
                    return typeof(Exception);
            }
        }
    }
}
