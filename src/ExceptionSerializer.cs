/*
 * Turns an exception into an Exception-type Command that carries it back to the caller's runtime.
 * ExceptionThrower.throwException reads the payload back by position, so its order is fixed:
 * numeric code, the failed command's text, exception type name, message, then four strings. Those
 * four strings list the stack frames' classes, methods, line numbers and files. They are parallel,
 * with each kept frame adding one '|'-separated entry at the same position in all four.
 */
using System;
using System.Diagnostics;
using System.Text;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    public class ExceptionSerializer
    {
        public static Command serializeException(Exception exception, Command command)
        {
            
            Command exceptionCommand = new Command(command.RuntimeName, CommandType.Exception);
            exceptionCommand = exceptionCommand.AddArgToPayload(getExceptionCode(exception));
            exceptionCommand = exceptionCommand.AddArgToPayload(command.ToString());
            exceptionCommand = exceptionCommand.AddArgToPayload(exception.GetType().FullName);
            exceptionCommand = exceptionCommand.AddArgToPayload(exception.Message);
            StringBuilder stackTraceClasses = new StringBuilder();
            StringBuilder stackTraceMethods = new StringBuilder();
            StringBuilder stackTraceLines = new StringBuilder();
            StringBuilder stackTraceFiles = new StringBuilder();
            // Passing true requests file names and line numbers. Without debug symbols the line
            // number is 0 and the file name is null, which becomes "undefined".
            StackTrace stackTrace = new StackTrace(exception, true);
            for (int index = 0; index < stackTrace.FrameCount; index++)
            {
                int lineNo = stackTrace.GetFrame(index).GetFileLineNumber();
                String classTrace = stackTrace.GetFrame(index).GetMethod().DeclaringType.FullName ?? "undefined";
                String methodTrace = stackTrace.GetFrame(index).GetMethod().Name ?? "undefined";
                String fileTrace = stackTrace.GetFrame(index).GetFileName() ?? "undefined";
                // The test is a substring match on the full class name, so any namespace
                // containing that text is skipped too.
                if (!classTrace.Contains("Ralvevex.Netcore")) // Do not send stack traces from within Ralvevex
                {
                    stackTraceClasses.Append(classTrace);
                    stackTraceMethods.Append(methodTrace);
                    stackTraceLines.Append(lineNo);
                    stackTraceFiles.Append(fileTrace);
                    // A separator follows every kept frame except the trace's final frame. So the
                    // strings end in '|' when that final frame was skipped: frames A and B
                    // followed by a skipped library frame give "A|B|".
                    if (index != stackTrace.FrameCount - 1)
                    {
                        stackTraceClasses.Append("|");
                        stackTraceMethods.Append("|");
                        stackTraceLines.Append("|");
                        stackTraceFiles.Append("|");
                    }

                }

            }

            exceptionCommand = exceptionCommand.AddArgToPayload(stackTraceClasses.ToString());
            exceptionCommand = exceptionCommand.AddArgToPayload(stackTraceMethods.ToString());
            exceptionCommand = exceptionCommand.AddArgToPayload(stackTraceLines.ToString());
            exceptionCommand = exceptionCommand.AddArgToPayload(stackTraceFiles.ToString());

            return exceptionCommand;
        }
        /// <summary>
        /// Maps the exact runtime type name to a code that ExceptionThrower.getExceptionType turns
        /// back into a type. Derived types not listed, such as ArgumentOutOfRangeException, fall to
        /// 0. Paired names share one code, so an ArgumentNullException comes back as an
        /// ArgumentException.
        /// </summary>
        private static object getExceptionCode(Exception exception)
        {
            switch (exception.GetType().FullName)
            {
                case "System.IO.IOException":
                    return 1;
                case "System.IO.FileNotFoundException":
                    return 2;
                case "System.SystemException":
                    return 3;
                case "System.ArithmeticException":
                    return 4;
                case "System.ArgumentNullException":
                case "System.ArgumentException":
                    return 5;
                case "System.NullReferenceException":
                case "System.IndexOutOfRangeException":
                    return 6;
                case "System.Exception":
                    return 0;
                case "System.DivideByZeroException":
                    return 8;
                default:
                    return 0;
            }
        }
    }
}
