// A stand-in for the CASS engine (CASS-certified address software), which is not to be had:
// it gives the standard form of an address that looks deliverable, and nothing otherwise.
namespace CassCertification
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    public static class CassEngine
    {
        private static readonly Dictionary<string, string> _abbreviations = new Dictionary<string, string>
        {
            { "STREET", "ST" }, { "AVENUE", "AVE" }, { "ROAD", "RD" }, { "DRIVE", "DR" }, { "LANE", "LN" },
            { "BOULEVARD", "BLVD" }, { "COURT", "CT" }, { "NORTH", "N" }, { "SOUTH", "S" }, { "EAST", "E" }, { "WEST", "W" }
        };

        /// <summary>
        /// Returns street, city, state and ZIP in standard form, or null when the address can't
        /// be certified.
        /// </summary>
        public static string[] Standardize( string street, string city, string state, string zip )
        {
            string[] words = Clean( street ).Split( ' ' );
            for( int i = 0; i < words.Length; i++ )
                if( _abbreviations.ContainsKey( words[i] ) )
                    words[i] = _abbreviations[words[i]];
            string[] standard = { string.Join( " ", words ), Clean( city ), Clean( state ), Clean( zip ) };
            if( standard[0].Length == 0 || standard[1].Length == 0 || !Regex.IsMatch( standard[2], "^[A-Z]{2}$" ) ||
                !Regex.IsMatch( standard[3], @"^\d{5}(-\d{4})?$" ) )
                return null;
            return standard;
        }

        private static string Clean( string text )
        {
            return Regex.Replace( ( text ?? "" ).Replace( ".", "" ).Replace( ",", "" ).ToUpperInvariant(), @"\s+", " " ).Trim();
        }
    }
}
