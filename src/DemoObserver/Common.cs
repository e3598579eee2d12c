/*
 * Wraps UnityEngine.Debug logging and simple assertions. Because of the Conditional attributes,
 * calls to these methods are compiled out, arguments included, unless the caller defines DEBUG or
 * ASSERT.
 */
using System.Diagnostics;

namespace DemoObserver
{
	public class Common
	{
		/// <summary>
		/// The Log and LogWarning overloads log unconditionally whenever DEBUG is defined.
		/// </summary>
		[Conditional("DEBUG")]
		public static void Log(object message)
		{
			UnityEngine.Debug.Log(message);
		}

		[Conditional("DEBUG")]
		public static void Log(string format, params object[] args)
		{
			// string.Format throws a FormatException when the placeholders exceed args, for
			// example "{1}" given one argument.
			UnityEngine.Debug.Log(string.Format(format, args));
		}

		[Conditional("DEBUG")]
		public static void LogWarning(object message, UnityEngine.Object context)
		{
			UnityEngine.Debug.LogWarning(message, context);
		}

		[Conditional("DEBUG")]
		public static void LogWarning(UnityEngine.Object context, string format, params object[] args)
		{
			UnityEngine.Debug.LogWarning(string.Format(format, args), context);
		}

		/// <summary>
		/// Works in the opposite sense to an if: the warning is logged only when condition is
		/// false, so Warning(x != null, "missing") warns on null.
		/// </summary>
		[Conditional("DEBUG")]
		public static void Warning(bool condition, object message)
		{
			if (condition)
			{
				return;
			}
			UnityEngine.Debug.LogWarning(message);
		}

		[Conditional("DEBUG")]
		public static void Warning(bool condition, object message, UnityEngine.Object context)
		{
			if (condition)
			{
				return;
			}
			UnityEngine.Debug.LogWarning(message, context);
		}

		[Conditional("DEBUG")]
		public static void Warning(bool condition, UnityEngine.Object context, string format, params object[] args)
		{
			if (condition)
			{
				return;
			}
			UnityEngine.Debug.LogWarning(string.Format(format, args), context);
		}

		/// <summary>
		/// Throws a UnityException when the condition is false. Nothing catches it here, so the
		/// call stack unwinds to the caller.
		/// </summary>
		[Conditional("ASSERT")]
		public static void Assert(bool condition)
		{
			if (!condition)
			{
				throw new UnityEngine.UnityException();
			}
		}

		[Conditional("ASSERT")]
		public static void Assert(bool condition, string message)
		{
			if (!condition)
			{
				throw new UnityEngine.UnityException(message);
			}
		}

		[Conditional("ASSERT")]
		public static void Assert(bool condition, string format, params object[] args)
		{
			if (!condition)
			{
				throw new UnityEngine.UnityException(string.Format(format, args));
			}
		}
	}
}
