/*
 * Plain holder for SQL connection settings: server, database, user and password as four
 * independent strings, with no validation, defaults or assembly into a connection string. All four
 * start null after construction, and the public parameterless constructor with read-write
 * properties lets XmlSerializer create and fill an instance.
 */
using System.Xml.Serialization;

namespace SiMon_Classes
{
    public class clsConnectionClass
    {
        private string m_SQLSERVER;
        private string m_SQLDB;
        private string m_SQLUSER;
        private string m_SQLPASS;
        public clsConnectionClass()
        {
        }

        public string SQLSERVER
        {
            get
            {
                return m_SQLSERVER;
            }

            set
            {
                m_SQLSERVER = value;
            }
        }

        public string SQLDB
        {
            get
            {
                return m_SQLDB;
            }

            set
            {
                m_SQLDB = value;
            }
        }

        public string SQLUSER
        {
            get
            {
                return m_SQLUSER;
            }

            set
            {
                m_SQLUSER = value;
            }
        }

        public string SQLPASS
        {
            get
            {
                return m_SQLPASS;
            }

            set
            {
                m_SQLPASS = value;
            }
        }
    }
}
