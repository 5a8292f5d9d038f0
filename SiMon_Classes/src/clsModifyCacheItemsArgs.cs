/*
 * Carries a batch of cache synchronisation operations. clsModifyCacheItemsArgs wraps a list of
 * clsModifyCacheItemsOperation, each of which names a DevOpsSaveType, holds a string for add or
 * update and a list of identifiers to remove. Both classes only hold data and raise no events.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SiMon_Classes
{
    /// <summary>
    /// Definiert ein Item für die Cache-Synchronisation (Anwendung: clsMessage.Info.Argument)
    /// </summary>
    public class clsModifyCacheItemsArgs
    {
       

        public clsModifyCacheItemsArgs()
        {

            // Starts empty, but the public setter can replace it with null.
            Items = new List<clsModifyCacheItemsOperation>();
        }
      
        private List<clsModifyCacheItemsOperation> _Items;
        public List<clsModifyCacheItemsOperation> Items
        {
            get { return _Items; }
            set { _Items = value; }
        }


    }

    public class clsModifyCacheItemsOperation
    {
       

        public clsModifyCacheItemsOperation()
        {

            AddOrUpdate = "";
            // RemoveIdentifier has no setter, so callers fill this list in place.
            _RemoveIdentifier = new List<string>();
        }

        /// <summary>
        /// The constructor does not set this field, so ItemType holds the enum's zero value until
        /// it is assigned.
        /// </summary>
        private DevOpsSaveType _ItemType;
        public DevOpsSaveType ItemType
        {
            get { return _ItemType; }
            set { _ItemType = value; }
        }

        private string _AddOrUpdate;
        public string AddOrUpdate
        {
            get { return _AddOrUpdate; }
            set { _AddOrUpdate = value; }
        }

        private List<string> _RemoveIdentifier;
        public List<string> RemoveIdentifier
        {
            get { return _RemoveIdentifier; }
        }


    }

}
