/*
 * Declares a four-value mode enum and a flag enum whose power-of-two values can be combined.
 */
using UnityEngine;

namespace I2.Loc
{
    public enum eSpreadsheetUpdateMode { None, Replace, Merge, AddNewTerms }
    public enum eLanguageDataFlags
    {
        DISABLED            = 1,
        KEEP_LOADED         = 2,
        NOT_LOADED          = 4
    }
}
