/*
 * Pairs an IDevOpsChangeable item with a clsMacroTemplateMetaData and a TrySaving flag that is
 * false unless requested; all three are fixed at construction.
 */
using SiMon_Classes;
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages
{
    public class MetaDataChangedMessage : IMessage
    {
        public IDevOpsChangeable Item { get; }
        public clsMacroTemplateMetaData MetaData { get; }
        public bool TrySaving { get; }

        public MetaDataChangedMessage(IDevOpsChangeable item, clsMacroTemplateMetaData metaData, bool trySaving = false)
        {
            Item = item;
            MetaData = metaData;
            TrySaving = trySaving;  
        }
    }
}
