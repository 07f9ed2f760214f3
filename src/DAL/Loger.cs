/*
 * Decides which exceptions are worth recording and saves them as ErrorLog entries. IsImortantError
 * rejects null exceptions, empty messages, and messages containing any of a set of timeout,
 * connection, name-resolution and HTTP 404/503/504 phrases. StartLog records only what passes,
 * naming the calling class and method from the stack and joining the messages of the whole
 * inner-exception chain. It returns true only when the entry was saved, and false on any failure.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace IXRIVAN.DAL
{
	class Loger
	{
		public static void UnHandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs ex)
		{
		}

		public static bool IsImortantError(Exception ex)
		{
			try
			{
				if (ex == null)
					return false;
				if (string.IsNullOrEmpty(ex.Message))
					return false;
				// Both sides are lower-cased, so each phrase matches regardless of letter case.
				if (ex.Message.ToLower().Contains("timed out".ToLower()))
					return false;
				if (ex.Message.ToLower().Contains("NameResolutionFailure".ToLower()))
					return false;
				if (ex.Message.ToLower().Contains("Network is unreachable".ToLower()))
					return false;
				if (ex.Message.ToLower().Contains("System.Net.Sockets.SocketException: Connection reset by peer".ToLower()))
					return false;
				if (ex.Message.ToLower().Contains("System.Net.Sockets.SocketException: Connection reset".ToLower()))
					return false;
				if (ex.Message.ToLower().Contains("System.Net.Sockets.Socket.Connect".ToLower()))
					return false;
				if (ex.Message.ToLower().Contains("The remote server returned an error: (404) Not Found".ToLower()))
					return false;
				if (ex.Message.ToLower().Contains("Error: ConnectFailure".ToLower()))
					return false;
				if (ex.Message.ToLower().Contains("The request failed with HTTP status 404".ToLower()))
					return false;
				if (ex.Message.ToLower().Contains("Error getting response stream (ReadDone1)".ToLower()))
					return false;
				if (ex.Message.ToLower().Contains("Error getting response stream (ReadDone2)".ToLower()))
					return false;
				if (ex.Message.ToLower().Contains("HTTP status 504".ToLower()))
					return false;
				if (ex.Message.ToLower().Contains("HTTP status 503".ToLower()))
					return false;

				return true;
			}
			catch (Exception e)
			{
				// If the check itself fails, the exception is treated as unimportant and is not
				// logged.
				String s = e.Message;
				return false;
			}
		}

		public static bool StartLog(Exception ex, string description = "")
		{
			if (IsImortantError(ex) == false)
				return false;
			try
			{
				// Class Name
				StackTrace stackTrace = new StackTrace();    // get the current stack trace information
																//Get number of Frames
				var noFrames = stackTrace.FrameCount;
				// Frame 0 is StartLog itself, so starting at 1 reaches its caller; the loop steps
				// further back past any StartLog frames.
				var frameNo = 1;
				// Prepare a StackFrame to pass SkipFrames value.
				System.Diagnostics.StackFrame frame = stackTrace.GetFrame(frameNo);    // get the Method that last called the current method

				//if the function is called by start log, go back one step forward
				while (frame.GetMethod().Name == "StartLog")
					frame = stackTrace.GetFrame(frameNo = frameNo + 1);

				string className = frame.GetMethod()?.ReflectedType?.Name ?? "";
				string methodName = frame.GetMethod()?.Name ?? "";
				string exceptionDetails = "Class:" + className + "\r\n" +
										  "Function:" + methodName + "\r\n" +
										  "Message:" + ex?.Message;
				GC.Collect();

				var fullMessage = ex?.Message ?? "";
				// Appends each inner message under a separator line, e.g. outer "A" with inner "B"
				// gives "A", the separator, then "B".
				while (ex?.InnerException != null)
				{
					ex = ex.InnerException;
					fullMessage += "\r\n_______________________\r\n" + ex?.Message;
				}

				// Exception Details Log:
				ErrorLog z = new ErrorLog(
					fullMessage,
					stackTrace.ToString(),
					description,
					methodName,
					className);
				// Any exception in building or saving the entry falls to the catch and returns
				// false rather than propagating.
				z.Save();
				return true;

			}
			catch
			{
				return false;
			}
		}

	}
}
