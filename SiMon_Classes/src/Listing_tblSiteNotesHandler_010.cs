/*
 * Keeps two helpers: a stack built on a linked list that holds at most a set number of items and
 * drops the oldest, and a read-only holder for a chart date. The stack keeps its newest item at
 * the head, so Push, OverrideLast and Pop work on First, while trimming removes from Last. The
 * stack's own methods share one private lock. The date holder stores the input text and range with
 * either an absolute time or a relative start, unit and offset, and exposes them only through
 * getters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace SiMon_Classes
{
    public class LimitedSizeStack<T> : LinkedList<T>
    {
        /// <summary>
        /// Capacity checked after each insert. Only one item is trimmed per insert, so a list
        /// already above this size shrinks by at most one per call.
        /// </summary>
        public int _maxSize;
        private readonly object _LockObject;

        public LimitedSizeStack(int maxSize)
        {
            _LockObject = new object();
            _maxSize = maxSize;
        }

        /// <summary>
        /// Changes only the limit. Items already stored stay until later inserts trim them, one per
        /// call.
        /// </summary>
        public void Resetmaxsize(int maxSize)
        {
            _maxSize = maxSize;
        }

        /// <summary>
        /// With a limit of 3 and [c,b,a], pushing d gives [d,c,b,a], then removing the last gives
        /// [d,c,b]. With a limit of 0 the new item is removed again at once.
        /// </summary>
        public void Push(T item)
        {
            lock (_LockObject)
            {
                AddFirst(item);
                if (this.Count > _maxSize)
                    RemoveLast();
            }
        }

        /// <summary>
        /// Replaces the newest entry instead of stacking on it. For example, [c,b,a] becomes
        /// [d,b,a]. On an empty list it just adds the item.
        /// </summary>
        public void OverrideLast(T item)
        {
            lock (_LockObject)
            {
                if (Count > 0)
                    RemoveFirst();
                AddFirst(item);
                if (this.Count > _maxSize)
                    RemoveLast();
            }
        }

        /// <summary>
        /// Returns the newest item and removes it. An empty stack returns default(T), which looks
        /// the same as a stored default value.
        /// </summary>
        public T Pop()
        {
            lock (_LockObject)
            {
                if (this is object)
                {
                    if (this.Count > 0)
                    {
                        T value = First.Value;
                        RemoveFirst();
                        return value;
                    }
                }

                return default;
            }
        }

        /// <summary>
        /// Copies the items in order from newest to oldest while holding the lock. If an error is
        /// thrown, it is logged and the items copied so far are returned.
        /// </summary>
        public List<T> ReturnCopyedList()
        {
            var tempList = new List<T>();
            try
            {
                lock (_LockObject)
                {
                    var enumerator = GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        var item = enumerator.Current;
                        tempList.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                modLogWrapperClasses.LogError(ex);
            }

            return tempList;
        }
    }

    public class clsDiagramDate
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _InputString;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateRange _DateRange;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime _AbsoluteDateTime;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RelativeStartingTime _RelativeStartingTime;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private OffsetUnit _OffsetUnit;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _OffsetValue;

        /// <summary>
        /// Sets only the text and range. The date and offset fields keep their default values.
        /// </summary>
        public clsDiagramDate(string inputString, DateRange dateRange)
        {
            _InputString = inputString;
            _DateRange = dateRange;
        }

        /// <summary>
        /// Used for an absolute date, given as a DateTime.
        /// </summary>
        public clsDiagramDate(string inputString, DateRange dateRange, DateTime absoluteDateTime)
        {
            _InputString = inputString;
            _DateRange = dateRange;
            _AbsoluteDateTime = absoluteDateTime;
            _RelativeStartingTime = RelativeStartingTime;
            _OffsetUnit = OffsetUnit;
            _OffsetValue = OffsetValue;
        }

        /// <summary>
        /// Used for a relative date: a starting point moved by offsetValue in offsetUnit.
        /// </summary>
        public clsDiagramDate(string inputString, DateRange dateRange, RelativeStartingTime relativeStartingTime, OffsetUnit offsetUnit, double offsetValue)
        {
            _InputString = inputString;
            _DateRange = dateRange;
            _AbsoluteDateTime = AbsoluteDateTime;
            _RelativeStartingTime = relativeStartingTime;
            _OffsetUnit = offsetUnit;
            _OffsetValue = offsetValue;
        }

        public string InputString
        {
            get
            {
                return _InputString;
            }
        }

        public DateRange DateRange
        {
            get
            {
                return _DateRange;
            }
        }

        public DateTime AbsoluteDateTime
        {
            get
            {
                return _AbsoluteDateTime;
            }
        }

        public RelativeStartingTime RelativeStartingTime
        {
            get
            {
                return _RelativeStartingTime;
            }
        }

        public OffsetUnit OffsetUnit
        {
            get
            {
                return _OffsetUnit;
            }
        }

        public double OffsetValue
        {
            get
            {
                return _OffsetValue;
            }
        }
    }
}
