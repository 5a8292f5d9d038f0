using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SiMon_Classes
{

    /// <summary>
    /// Finds SimonVis:simonInclude tags in templates. Each tag gives an include schema name and an
    /// optional ReplaceTag.
    /// </summary>
    public class RegexIncludeParser
    {

        #region "Group Names"

        private const string _ReplacesAGroupName = "replacesA";
        private const string _ReplacesBGroupName = "replacesB";
        private const string _IncludeAGroupName = "includeA";
        private const string _IncludeBGroupName = "includeB";

        #endregion

        #region "RegularExpressions"


        /// <summary>
        /// Accepts ReplaceTag either before or after IncludeSchema, and the two orders fill
        /// different named groups (A or B). The tag may be self-closing or have a body up to the
        /// closing tag. The schema name is limited to letters, digits and the characters _.%$#-.
        /// </summary>
        public static readonly Regex SiMonIncludeRegex = new Regex(@"\<SimonVis:simonInclude\s*(((ReplaceTag=""(?<replacesA>.*?)"")?\s+IncludeSchema=""(?<includeA>[A-Za-z0-9_\.%$#\-]+)"")|(IncludeSchema=""(?<includeB>[A-Za-z0-9_\.%$#\-]+)""\s+(ReplaceTag=""(?<replacesB>.*?)"")?))\s*((\/)|(\>[\s\S]*?\<\/SimonVis:simonInclude))\>");

        /// <summary>
        /// A simple self-closing tag. The attributes are parsed afterwards from group 1.
        /// </summary>
        private static readonly Regex _IncludeRegex = new Regex(@"<SimonVis:simonInclude([\s\S]+?)\/>");

        /// <summary>
        /// The leading space is required, so an attribute written straight after the tag name with
        /// no space does not match.
        /// </summary>
        private static readonly Regex _IncludeSchemaRegex = new Regex(@" IncludeSchema=""(.+?)""");

        private static readonly Regex _ReplaceTagRegex = new Regex(@" ReplaceTag=""(.*?)""");

        #endregion




        /// <summary>
        /// Extracts all matches from the input which matches to <see cref="SiMonIncludeRegex"/>,
        /// this includes the replaceTag, if present.
        /// Keep in mind, the matches represent the whole Include-Tag, including the include-schema name and the replaceTag, if present
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static List<IncludeResult> GetIncludeResults(string input)
        {
            List<IncludeResult> results = new List<IncludeResult>();

            if (string.IsNullOrWhiteSpace(input))
                return results;

            MatchCollection allMatches = SiMonIncludeRegex.Matches(input);

            if (allMatches.Count == 0)
                return results;

            foreach (Match m in allMatches.OfType<Match>())
            {
                if (!m.Success)
                    continue;

                IncludeResult i = GetMatchResults(m);
                results.Add(i);

            }

            return results;
        }
        /// <summary>
        /// Replaces all matches of the simple include-tag only, no advanced tags are included. 
        /// If you need to use other advanced include tags, perform the altough replace function first.
        /// Keep in mind, the replaceTag is not included here (replaceTags are not avaiable for the simple include tag declaration)
        /// </summary>
        /// <param name="input"></param>
        /// <param name="evaluator"></param>
        /// <returns></returns>
        public static string ReplaceSimple(string input, MatchEvaluator evaluator)
        {
            return _IncludeRegex.Replace(input, evaluator);
        }
        /// <summary>
        /// Returns null when the match failed or has no IncludeSchema attribute. ReplaceTag
        /// defaults to an empty string.
        /// </summary>
        public static IncludeResult GetMatchResultSimple(Match match)
        {

            if (!match.Success)
                return null;

            string value = match.Groups[1].ToString();

            //Match include schema
            Match matchInclude = _IncludeSchemaRegex.Match(value);
            Match matchReplace = _ReplaceTagRegex.Match(value);

            string includeSchemaName = "";
            string replaceTag = "";

            //Required, if not set, we can't work with this match...
            if (!matchInclude.Success)
                return null;

            includeSchemaName = matchInclude.Groups[1].ToString();


            if (matchReplace.Success)
                replaceTag = matchReplace.Groups[1].ToString();
          

            return new IncludeResult(includeSchemaName, replaceTag);
        }


        /// <summary>
        /// Replaces all matches
        /// </summary>
        /// <param name="input"></param>
        /// <param name="evaluator"></param>
        /// <returns></returns>
        public static string Replace(string input, MatchEvaluator evaluator)
        {
            return SiMonIncludeRegex.Replace(input, evaluator);
        }

        /// <summary>
        /// Returns a single match result, null is returned if no regexMatch matches to the input
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        public static IncludeResult GetMatchResults(Match match)
        {
            if (!match.Success)
                return null;

            GroupCollection groups = match.Groups;

            //Get values from regex groups (or try to get them)
            string includeA = GetGroupValueByGroupName(groups, _IncludeAGroupName);
            string includeB = GetGroupValueByGroupName(groups, _IncludeBGroupName);
            string replaceA = GetGroupValueByGroupName(groups, _ReplacesAGroupName);
            string replaceB = GetGroupValueByGroupName(groups, _ReplacesBGroupName);

            //Determine which group values were found, only one include needs to be present, the rest is optional
            bool foundIncludeA = !string.IsNullOrWhiteSpace(includeA);
            bool foundIncludeB = !string.IsNullOrWhiteSpace(includeB);
            bool foundReplaceA = !string.IsNullOrWhiteSpace(replaceA);
            bool foundReplaceB = !string.IsNullOrWhiteSpace(replaceB);

            //Find the 'active' values
            string includeName = "";
            if (foundIncludeA)
                includeName = includeA;
            if (foundIncludeB)
                includeName = includeB;

            string replaceTag = "";
            if (foundReplaceA)
                replaceTag = replaceA;
            if (foundReplaceB)
                replaceTag = replaceB;

            return new IncludeResult(includeName, replaceTag);

        }

        /// <summary>
        /// Looks up the group number by name on SiMonIncludeRegex. It is only meaningful for
        /// matches made by that regex, and it returns an empty string for an unknown group name.
        /// </summary>
        private static string GetGroupValueByGroupName(GroupCollection groups, string groupName)
        {
            int regexGroupNameId = SiMonIncludeRegex.GroupNumberFromName(groupName);
            if (regexGroupNameId == -1)
                return "";

            Group g = groups[regexGroupNameId];
            if (g == null)
                return "";


            return g.Value;
        }



    }

}
