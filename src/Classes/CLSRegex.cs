/*
 * Runs a regular expression over a text once in the constructor, keeps only the first match, and
 * exposes parts of it. Len and Align read the match text as comma-separated fields. PrintModifier
 * reads the named group printMod from the kept Match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace IXRIVAN.Classes
{
    public class CLSRegex
    {

        Match _MatchObject;
        string _Data = "";
        string _EbarateBaGhaede = "";
        public CLSRegex(string Data, string EbarateBaGhaede)
        {
            // Counts the steps reached so a logged exception shows how far the constructor got. An
            // invalid pattern is logged and leaves SuccessfullMatch empty.
            int page = 0;
            try
            {
                _Data = Data;
                page++;
                _EbarateBaGhaede = EbarateBaGhaede;
                page++;


                page++;
                Regex regex = new Regex(_EbarateBaGhaede);
                page++;
                var matches = regex.Matches(_Data);
                page++;

                page++;
                // The loop exits after the first match. With no matches, SuccessfullMatch stays
                // empty and _MatchObject stays null.
                foreach (Match MatchObject in matches)
                {
                    page++;
                    var instanceOfClsfilterResult = MatchObject;
                    page++;
                    SuccessfullMatch = instanceOfClsfilterResult.Value; //  set objMatch Value
                    page++;
                    _MatchObject = MatchObject;// its containt all of matches
                    page++;
                    break;
                }
            }
            catch (Exception ex)
            {
                IXRIVAN.DAL.Loger.StartLog(ex, page.ToString());
            }
        }

        /// <summary>
        ///  Matched obj value is new length of obj 
        /// </summary>
        public short Len
        {
            get
            {
                try
                {
                    List<char> w = new List<char>();
                    w.Add(',');
                    // The second comma field is parsed as the length, so a match "x,12,l" gives
                    // 12. A missing or non-numeric field gives 0.
                    var split = SuccessfullMatch.Split(w.ToArray()).ToList();
                    if (split.Count >= 2)
                    {
                        string lenStr = split[1];
                        short len = 0;
                        short.TryParse(lenStr, out len);
                        return len;
                    }

                    return 0;
                }
                catch (Exception ex)
                {
                    IXRIVAN.DAL.Loger.StartLog(ex, "");
                    return 0;
                }
            }
        }

        public string Align
        {
            get
            {
                try
                {
                    List<char> w = new List<char>();
                    w.Add(',');
                    var split = SuccessfullMatch.Split(w.ToArray()).ToList();
                    if (split.Count >= 3)
                    {
                        // Returns the first character of the third field, upper-cased, so "x,12,l"
                        // gives "L". Fewer than three fields give the default "R", and an empty
                        // third field throws inside Substring, is logged and also gives "R".
                        return split[2].Substring(0, 1).ToUpper();
                    }
                    return "R";
                }
                catch (Exception ex)
                {
                    IXRIVAN.DAL.Loger.StartLog(ex, "");
                    return "R";
                }
            }
        }
        public string PrintModifier
        {
            get
            {
                try
                {
                    // A pattern without a printMod group yields an unsuccessful group of length 0,
                    // so the result is an empty string.
                    if (_MatchObject.Groups.Count > 0 && _MatchObject.Groups["printMod"].Length > 0)
                    {
                        return _MatchObject.Groups["printMod"].Value;
                    }
                    return "";
                }
                catch (Exception ex)
                {
                    IXRIVAN.DAL.Loger.StartLog(ex, "");
                    return "R";
                }
            }
        }

        public string SuccessfullMatch { get; } = "";
    }
}
