using SiMon_Classes;
using TorleLor.Editor.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;



namespace TorleLor.Editor.Utility
{
    /// <summary>
    /// Generates sname for editor macros that have the following format <br/>
    /// "xEDT_&lt;templateSName&gt;_&lt;id&gt;" <br/>
    /// e.g. xEDT_rtView_00000
    /// </summary>
    public class EditorMacroSNameGenerator : IEditorMacroSNameGenerator
    {

        /// <summary>
        /// The format used to generate a new editor macro sname 
        /// </summary>
        /// <remarks>
        /// {0} will be replaced with the editor model's template's sname <br/>
        /// {1} will be replaced with the id 
        /// </remarks>
        private const string _EditorMacroFormat     =   "xEDT_{0}_{1:00000}";


        /// <summary>
        /// The format used to generate a new editor trigger macro sname
        /// </summary>
        /// <remarks>
        /// {0} will be replaced with the source datakonfig.sname <br/>
        /// {1} will be replaced with the target datakonfig.sname 
        /// </remarks>
        private const string _EditorTriggerMacroFormat = "xTRG_S{0}_T{1}";


        /// <summary>
        /// The format used to match an editor macro sname
        /// </summary>
        private const string _EditorMacroFormatRegexPattern = "^xEDT_[A-Za-z0-9_@]+_(?<id>[0-9]{5})$";
        
        /// <summary>
        /// The group name of the <see cref="_EditorMacroFormatRegexPattern"/> for the id
        /// </summary>
        private const string _EditorMacroRegexIDGroupName   = "id";


        private const string _TriggerMacroFormatRegexPattern = "^xTRG_S(?<source>[A-Za-z0-9_\\.@]+)_T(?<target>[A-Za-z0-9_\\.@]+)$";
        
        /// <summary>
        /// The group name of the <see cref="_TriggerMacroFormatRegexPattern"/> for the source group name
        /// </summary>
        private const string _TriggerMacroRegexSourceGroupName = "source";

        /// <summary>
        /// The group name of the <see cref="_TriggerMacroFormatRegexPattern"/> for the target group name
        /// </summary>
        private const string _TriggerMacroRegexTargetGroupName = "target";


        /// <summary>
        /// Both patterns are anchored with ^ and $, so the whole sname has to match, not just part
        /// of it.
        /// </summary>
        private static readonly Regex _EditorFormatRegex = new Regex(_EditorMacroFormatRegexPattern);
        private static readonly Regex _TriggerMacroRegex = new Regex(_TriggerMacroFormatRegexPattern);


        readonly clsCacheBase _Cache;

        /// <summary>
        /// One shared instance for the whole process. The cache passed in later calls is ignored
        /// once the instance exists. The null check is not locked.
        /// </summary>
        static EditorMacroSNameGenerator? _Instance;


        /// <summary>
        /// Caches the last generated macro id of each template that had already created editor macros with this generator.
        /// <br/> key: <see cref="SiMon_Classes.clsMacroVorlage.sName"/> 
        /// <br/> value: the last known id
        /// </summary>
        readonly Dictionary<string, int> _LastMacroID = [];
        



        private EditorMacroSNameGenerator(clsCacheBase cache)
        {
            _Cache = cache;
        }



        public static IEditorMacroSNameGenerator GetInstance(clsCacheBase cache)
        {
            if (_Instance == null)
            {
                _Instance = new EditorMacroSNameGenerator(cache);
                return _Instance;
            }

            return _Instance;
        }


        /// <summary>
        /// Numbers are zero-padded to five digits. Example: if the cache holds xEDT_rtView_00012,
        /// the first call gives xEDT_rtView_00013 and the next gives xEDT_rtView_00014. From 100000
        /// on, the number has six digits, which the five-digit pattern no longer recognises.
        /// </summary>
        public string GenerateEditorMacroSName(clsMacroVorlage template)
        {
            string templateSName = template.sName;

            // The local Format function captures this variable, so it must be set before Format is
            // called.
            int macroNextID;

            //Use cached macroId if exists
            if (_LastMacroID.TryGetValue(templateSName, out int cachedID))
            {
                macroNextID                     = cachedID + 1;
                _LastMacroID[templateSName]     = macroNextID;
                return Format(templateSName);
            }

            //Otherwise we need to find and synchronize the lastMacroID for the template


            if(TryFindLastMacroID(_Cache, templateSName, out int foundID) && foundID >= 0)
            {
                macroNextID = foundID + 1;
            }
            else
            {
                macroNextID = 0;
            }

            _LastMacroID.Add(templateSName, macroNextID);

            return Format(templateSName);
            #region local methods

            string Format(string templSName)
            {   
                return string.Format(_EditorMacroFormat, templSName, macroNextID);
            }
            #endregion
        }


        /// <returns>true if found a valid old id, otherwise false.</returns>
        internal static bool TryFindLastMacroID(clsCacheBase cache, string templateSName, out int foundID)
        {
            ObservableCollection<clsMacro> cachedMacros = cache.CachedMacros;

            List<clsMacro>   filteredMacros = [];

            //Filter all editor macros based on macroMetaData (and the belonging to the same template)
            foreach (clsMacro macro in cachedMacros)
            {
                // Only macros whose metadata names this exact template (case-sensitive) count.
                // Macros with no readable metadata are skipped.
                if (!TryGetMetaData(macro, out clsMacroMetaData? macroMetaData) || macroMetaData is null)    continue;

                string? macroTemplateSName   =   macroMetaData.MacroTemplate;

                if(string.IsNullOrWhiteSpace(macroTemplateSName)) continue;
                if (!string.Equals(macroTemplateSName, templateSName))   continue;
                
                filteredMacros.Add(macro);
            }


            if (filteredMacros.Count == 0)
            {
                foundID = -1;
                return false;
            }


            int currentHighestParsedID    = -1;

            foreach (clsMacro macro in filteredMacros)
            {
                string macroSName = macro.sName;

                // Macros from the template that do not follow the xEDT pattern are ignored for
                // numbering.
                if(!TryMatchEditorSName(macroSName, out int parsedID)) continue;

                currentHighestParsedID = Math.Max(parsedID, currentHighestParsedID);
            }


            foundID = currentHighestParsedID;

            // False when the template has macros but none of their snames contain a number.
            return currentHighestParsedID != -1;
        }



        
        static bool TryGetMetaData  (clsMacro macro, out clsMacroMetaData? metaData)
        {
            metaData = null;

            // The parser reads the metadata line on construction.
            clsMacroMetaDataParser  metaDataParser  = new(macro);

            bool gotData = metaDataParser.TryGetFullMetaData(ref metaData);

            return gotData;
        }


        //xEDT_rtView_00013
        internal static bool TryMatchEditorSName(string sname, out int parsedID)
        {
            parsedID    = -1;

            if (string.IsNullOrWhiteSpace(sname))   return false;

            Match match = _EditorFormatRegex.Match(sname);

            if(!match.Success)  return false;

            if(!match.Groups.TryGetValue(_EditorMacroRegexIDGroupName, out Group? idGroup) || idGroup is null)    return false;

            string idValue  = idGroup.Value;

            // Always parses, since the group is exactly five digits, for example 00013 gives 13.
            if(!int.TryParse(idValue, out int id))  return false;

            parsedID = id;
            return true;
        }


        /// <summary>
        /// No validation here: a source or target containing characters outside the trigger pattern
        /// produces a name that IsEditorTriggerMacroSName rejects.
        /// </summary>
        public string GenerateTriggerMacroSName(string sourceDK, string targetDK)
        {
            return string.Format(_EditorTriggerMacroFormat, sourceDK, targetDK);
        }


        public bool IsEditorMacroSName(string sname)
        {
            if (IsEditorRegularMacroSName(sname))
                return true;

            if (IsEditorTriggerMacroSName(sname))
                return true;

            return false;
        }

        public bool IsEditorRegularMacroSName(string sname)
        {
            // Unlike TryMatchEditorSName, this does not check for null first, so a null sname
            // throws ArgumentNullException.
            if (_EditorFormatRegex.IsMatch(sname))
                return true;

            return false;
        }


        public bool IsEditorTriggerMacroSName(string sname)
        {
            if (_TriggerMacroRegex.IsMatch(sname))
                return true;

            return false;
        }
    }
}
