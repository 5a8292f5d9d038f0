/*
 * Holds two small data carriers: a result value with chainable setters, and a read-only log entry
 * that records a message or an exception from a named system together with its timestamp.
 */
using System;
using System.Diagnostics;

namespace SiMon_Classes
{
	public struct strctDBWResult
	{
		public bool Result;
		public string AdditionalInfo;
		public string Reason;

		/// <summary>
		/// Because strctDBWResult is a struct, each setter changes the instance it is called on and
		/// returns a copy. When chaining on a returned value, only the final result of the chain
		/// holds every change.
		/// </summary>
		public strctDBWResult SetReasonAndReturn(string input)
		{
			Reason = input;
			return this;
		}

		public strctDBWResult SetResultAndReturn(bool input)
		{
			Result = input;
			return this;
		}

		public strctDBWResult SetAdditionalInfoAndReturn(string input)
		{
			AdditionalInfo = input;
			return this;
		}

	}

    public class HostLoggingItem
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _System;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Message;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Exception _Error;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _IsError;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime _Timestamp;

        public string System
        {
            get { return _System; }
        }
        public string Message
        {
            get { return _Message; }
        }
        public Exception Error
        {
            get { return _Error; }
        }
        /// <summary>
        /// Shows the exception text only when the item is an error and has an exception. Otherwise
        /// it falls back to Message, which is empty for the exception constructor.
        /// </summary>
        public string DisplayMessage
        {
            get
            {
                if (!IsError)
                {
                    return Message;
                }

                if (Error == null)
                {
                    return Message;
                }

                return Error.ToString();
            }
        }
        public bool IsError
        {
            get { return _IsError; }
        }
        public DateTime Timestamp
        {
            get { return _Timestamp; }
        }

        public HostLoggingItem(string system, string message, DateTime timestamp, bool isError = false)
        {
            _Message = "";

            _System = system;
            _Message = message;
            _Timestamp = timestamp;
            _IsError = isError;
        }

        /// <summary>
        /// Always marks the item as an error, so DisplayMessage shows the exception's ToString
        /// output whenever exception is non-null.
        /// </summary>
        public HostLoggingItem(string system, Exception exception, DateTime timestamp)
        {
            _Message = "";

            _System = system;
            _Error = exception;
            _Timestamp = timestamp;
            _IsError = true;
        }
    }
}
