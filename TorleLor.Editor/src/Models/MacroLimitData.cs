/*
 * Record that pairs a macro template with a count per editor page and a limit.
 */
using System.Collections.Generic;
using SiMon_Classes;

namespace TorleLor.Editor.Models;

public record MacroLimitData(clsMacroVorlage Template, Dictionary<EditorPageWrapper, int> PagesAndCounts, int Limit);
