/*
 * Carries a callback's outcome under a unique CallBackID, which the constructor takes from
 * GuidGenFunction, so every instance starts with a fresh GUID string. CallBackID and ReturnValue
 * raise PropertyChanged when set, so a listener can react when a result is stored, while Info, Tag
 * and the two SQL date bounds are plain values.
 */
using System;
using System.ComponentModel;

namespace SiMon_Classes
{
    public class clsCallBackHandler : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private string m_CallBackID;
        private object m_ReturnValue;
        private string m_Info;
        private object m_Tag;
        /// <summary>
        /// Both dates read as DateTime.MinValue until assigned.
        /// </summary>
        private DateTime _usedVonDate;
        private DateTime _usedBisDate;

        public clsCallBackHandler()
        {
            // Goes through the property setter, but no handler can be attached yet, so this first
            // assignment notifies nobody.
            CallBackID = GuidGenFunction();
        }

        private void NotifyPropertyChanged(string info = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

        public string CallBackID
        {
            get
            {
                return m_CallBackID;
            }

            set
            {
                m_CallBackID = value;
                NotifyPropertyChanged("CallBackID");
            }
        }

        public object ReturnValue
        {
            get
            {
                return m_ReturnValue;
            }

            set
            {
                m_ReturnValue = value;
                NotifyPropertyChanged("ReturnValue");
            }
        }

        /// <summary>
        /// Welche Variable ist hier zuständig?
        /// </summary>
        public string Info
        {
            get
            {
                return m_Info;
            }

            set
            {
                m_Info = value;
            }
        }

        /// <summary>
        /// Welches Objekt ist hier zuständig?
        /// </summary>
        public object Tag
        {
            get
            {
                return m_Tag;
            }

            set
            {
                m_Tag = value;
            }
        }

        /// <summary>
        /// Enthält die Vondate aus der SQL-Abfrage
        /// </summary>
        public DateTime UsedVonDate
        {
            get
            {
                return _usedVonDate;
            }

            set
            {
                _usedVonDate = value;
            }
        }

        /// <summary>
        /// Enthält die BisDate aus der SQL-Abfrage
        /// </summary>
        public DateTime UsedBisDate
        {
            get
            {
                return _usedBisDate;
            }

            set
            {
                _usedBisDate = value;
            }
        }

        /// <summary>
        /// Shared across all instances and held while each ID is created.
        /// </summary>
        public static object GuidGenLock = new object();

        /// <summary>
        /// Erzeugt einen eindeutigen String. Wird genutzt beim Einfügen in die Queue Dictionary. Der ist dann identisch mit dem Dictionary key.
        /// </summary>
        public static string GuidGenFunction()
        {
            string result = "";
            bool lockTaken = false;
            try
            {
                // A timeout of -1 waits without limit, so lockTaken ends true unless entering
                // throws.
                System.Threading.Monitor.TryEnter(GuidGenLock, -1, ref lockTaken);
                // Default format: 36 characters, lower-case hex in 8-4-4-4-12 groups joined by
                // hyphens.
                result = System.Guid.NewGuid().ToString();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the method then returns the initial
                // result.
                modLogWrapperClasses.LogError(ex);
            }
            finally
            {
                // Exit runs only when the lock was taken, since exiting a Monitor that is not held
                // throws SynchronizationLockException.
                if (lockTaken)
                    System.Threading.Monitor.Exit(GuidGenLock);
            }

            return result;
        }
    }
}
