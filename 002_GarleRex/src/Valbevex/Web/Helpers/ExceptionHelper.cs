/*
 * Extension methods that report an exception to App Center, either as a tracked crash error or as
 * an analytics event, with the same four properties. Both methods first collect the messages of
 * the exception and its inner exceptions. They then find the frame in the exception's stack trace
 * just before the given method. That frame's method and type name become the Type and Category
 * properties, falling back to the given method when no frame is found.
 */
using System;
using System.Diagnostics;
using System.Reflection;

using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using System.Linq.Expressions;

namespace Valbevex.Web.Helpers
{
    public static class ExceptionHelper
    {
        public static void TrackError(this Exception ex, MethodBase methodBase, string message = "", bool triggerDebugger = true)
        {
            string exceptionMessages = GetExceptionMessages(ex);

            // An empty message falls back to the whole message chain.
            if (string.IsNullOrEmpty(message)) { message = exceptionMessages; }
            StackFrame stackFrame = GetFrameThatTriggeredException(methodBase, ex);
            MethodBase triggeringMethod = stackFrame?.GetMethod();

            string method = triggeringMethod?.Name ?? methodBase?.Name;
            string category = triggeringMethod?.ReflectedType.Name ?? methodBase?.ReflectedType.Name;

            Crashes.TrackError(ex, new Dictionary<string, string>{
                { "Category", category },
                { "Type", method },
                { "Message", message },
                { "ExceptionMessage", exceptionMessages ?? "" },
            });
        }

        public static void TrackAnalitics(this Exception ex, MethodBase methodBase, string message = "", bool triggerDebugger = true)
        {
            string exceptionMessages = GetExceptionMessages(ex);

            if (string.IsNullOrEmpty(message)) { message = exceptionMessages; }
            StackFrame stackFrame = GetFrameThatTriggeredException(methodBase, ex);
            MethodBase triggeringMethod = stackFrame?.GetMethod();

            string method = triggeringMethod?.Name ?? methodBase?.Name;
            string category = triggeringMethod?.ReflectedType.Name ?? methodBase?.ReflectedType.Name;

            // The message doubles as the event name, so without a caller message the event is
            // named by the exception text.
            Analytics.TrackEvent(message, new Dictionary<string, string>{
                { "Category", category },
                { "Type", method },
                { "Message", message },
                { "ExceptionMessage", exceptionMessages ?? "" },
            });
        }


         static StackFrame GetFrameThatTriggeredException(MethodBase methodBase, Exception ex)
        {
            StackTrace trace = new StackTrace(ex);

            StackFrame prev = null;
            // Frames run from the throw site outward. With frames A (throw), B, C and C equal to
            // methodBase, B is returned. If methodBase is the first frame, null is returned, and
            // if it is never found, the outermost frame is returned.
            foreach (var frame in trace.GetFrames())
            {
                if (frame.GetMethod() == methodBase)
                {
                    break;
                }
                prev = frame;
            }
            return prev;

        }

        static string GetExceptionMessages(Exception ex, string msgs = "")
        {
            if (ex == null)
            {
                return String.Empty;
            }
            else
            {
                if (String.IsNullOrEmpty(msgs))
                {
                    msgs = ex.Message;
                }
                if (ex.InnerException != null)
                {
                    // Recursion appends each inner exception on its own line, so outer "X" with
                    // inner "Y" gives "X \r\nY".
                    msgs += " \r\n" + GetExceptionMessages(ex.InnerException);
                }
                return msgs;
            }
        }
    }
}
