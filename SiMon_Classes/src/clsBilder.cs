/*
 * Holds one image record: ID, relative pfad, import name Orgname, Bez, raw Binary bytes and
 * istOnline, plus UI state (LoadedImage, Dimensions, BinaryUpdate, HasUnsavedChanges) that XML
 * serialization skips. Only the UI-facing setters raise PropertyChanged, so bound views refresh on
 * those, while ID, pfad, Orgname, Binary and istOnline change without notice. As an
 * IDevOpsChangeable and ISavable item it identifies itself by Orgname, reports the Images save
 * type and leaves equality to ShallowCompareHelper; Bez and BinaryUpdate carry the
 * ShallowEqualProperty mark.
 */
using Microsoft.VisualBasic;
using OneOf;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace SiMon_Classes
{
    public class clsBilder : INotifyPropertyChanged, IDevOpsChangeable<clsBilder>, ISavable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same folder name that realpfad places between CommonApplicationData and pfad.
        /// </summary>
        public const string myProgramDataSubDir = "SIMON";
        /// <summary>
        /// Typed as object; readers cast it back to whatever bitmap type was stored.
        /// </summary>
        private object m_LoadedImage;
        private string m_Dimensions;
        private long _ID;
        private string _pfad;
        private string _Orgname;
        private string m_Bez;
        private byte[] _Binary;
        private bool m_BinaryUpdate;
        private long _istOnline;
        private bool _HasUnsavedChanges = false;
        public clsBilder()
        {
            // Starts pfad empty instead of null, so dateiname yields an empty string on a new
            // record.
            pfad = "";
        }

        private void NotifyPropertyChanged(string info = null)
        {
            // A null info tells listeners that all properties may have changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

        public string GetIdentifier()
        {
            // Identity rests on Orgname alone, so two records imported under the same name share
            // an identifier; a null Orgname formats to an empty string.
            return string.Format("{0}", Orgname);
        }

        public void SetIdentifier(params string[] identifierValues)
        {
        }

        public DevOpsSaveType GetDevOpsSaveType()
        {
            return DevOpsSaveType.Images;
        }


        public OneOf<OneOf.Types.True, UnequalPropertyValueInfo> ShallowEquals(clsBilder other)
        {
            // Yields either True or an UnequalPropertyValueInfo describing a mismatch, as decided
            // by ShallowCompareHelper.
            return ShallowCompareHelper.AreShallowEqual(this, other);

        }

        /// <summary>
        /// bitmap
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public object LoadedImage
        {
            get
            {
                return m_LoadedImage;
            }

            set
            {
                m_LoadedImage = value;
                // Property names are passed as string literals, so renaming a property means
                // updating its string here as well.
                NotifyPropertyChanged("LoadedImage");
            }
        }

        /// <summary>
        /// bitmapsize width and height in pixel
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string Dimensions
        {
            get
            {
                return m_Dimensions;
            }

            set
            {
                m_Dimensions = value;
                NotifyPropertyChanged("Dimensions");

            }
        }

        public long ID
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

        /// <summary>
        /// Relativer Pfad
        /// </summary>
        public string pfad
        {
            get
            {
                return _pfad;
            }

            set
            {
                _pfad = value;
            }
        }

        /// <summary>
        /// voller Pfad bzw. relativer Pfad unter CommonApplicationData
        /// </summary>
        public string realpfad
        {
            get
            {
                // Recomputed on every read from the machine-wide application data folder, the
                // SIMON subfolder and pfad, so it follows later changes to pfad.
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + "SIMON" + "\\" + pfad;
            }
        }

        public string dateiname
        {
            get
            {
                // Last segment of pfad; for example "img\a.png" gives "a.png".
                return Path.GetFileName(pfad);
            }
        }

        /// <summary>
        /// Original Name bei Import
        /// </summary>
        public string Orgname
        {
            get
            {
                return _Orgname;
            }

            set
            {
                _Orgname = value;
            }
        }

        /// <summary>
        /// Anzeigename/Bezeichnung des Bildes
        /// </summary>
        [ShallowEqualProperty(true, false)]
        public string Bez
        {
            get
            {
                return m_Bez;
            }

            set
            {
                m_Bez = value;
                NotifyPropertyChanged("Bez");
            }
        }


        /// <summary>
        /// Das geladene Bild. Ist Storable
        /// </summary>
        public byte[] Binary
        {
            get
            {
                return _Binary;
            }

            set
            {
                // Raises no notification and does not change BinaryUpdate; callers set that flag
                // themselves when the bytes should be rewritten.
                _Binary = value;
            }
        }

        /// <summary>
        /// steuert, ob Binary neu geschrieben wird
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [ShallowEqualProperty(true, false)]
        public bool BinaryUpdate
        {
            get
            {
                return m_BinaryUpdate;
            }

            set
            {
                // Skipped by XML serialization yet marked for shallow comparison, like Bez.
                m_BinaryUpdate = value;
                NotifyPropertyChanged("BinaryUpdate");
            }
        }

        public long istOnline
        {
            get
            {
                return _istOnline;
            }

            set
            {
                _istOnline = value;
            }
        }

        /// <summary>
        /// Wichtig für das tracken von Änderungen in der Oberfläche. Das Flag wird nicht gespeichert.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool HasUnsavedChanges
        {
            get
            {
                return _HasUnsavedChanges;
            }

            set
            {
                // No equality check, so every assignment raises PropertyChanged, even setting
                // false when it is already false.
                _HasUnsavedChanges = value;
                NotifyPropertyChanged("HasUnsavedChanges");

            }
        }
    }
}
