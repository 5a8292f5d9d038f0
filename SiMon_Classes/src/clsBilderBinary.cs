/*
 * Row type for a SQLite-net table that keeps image bytes apart from the image record, tagged with
 * a host name and the original import name. SQLite-net maps each public property to a column and,
 * with no Table attribute, names the table after the class, so renaming either one changes the
 * schema.
 */
using System.Runtime.CompilerServices;
using SQLite;

namespace SiMon_Classes
{
    /// <summary>
    /// wird nur von der SQLite - DB verwendet
    /// </summary>
    public class clsBilderBinary
    {
        private int _ID;
        private byte[] _BinaryValue;
        private string _HostName;
        private string _Orgname;

        public clsBilderBinary()
        {
        }

        /// <summary>
        /// SQLite-net fills this on insert; new rows leave it at 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID
        {
            get
            {
                return _ID;
            }

            set
            {
                _ID = value;
            }
        }

        public byte[] BinaryValue
        {
            get
            {
                return _BinaryValue;
            }

            set
            {
                _BinaryValue = value;
            }
        }

        /// <summary>
        /// Der Hostname, zu dem das Bild gespeichert ist bzw. gespeichert werden soll
        /// </summary>
        public string HostName
        {
            get
            {
                return _HostName;
            }

            set
            {
                _HostName = value;
            }
        }

        /// <summary>
        /// der ursprüngliche Bildname als Referenz; auch für die Zuordnung von DB-Binaery zu (gef) Überschriebenen objecten
        /// </summary>
        public string Orgname
        {
            get
            {
                return _Orgname;
            }

            // Matched by value, not by a foreign key, and no attribute here makes it unique.
            set
            {
                _Orgname = value;
            }
        }
    }
}
