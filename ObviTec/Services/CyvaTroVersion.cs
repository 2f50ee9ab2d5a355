/*
 * Parses a version text from the part before the first space, so "10.1.0 Build 7" parses as
 * 10.1.0. On failure the result is null and the method returns false.
 */
using System;

namespace ObviTec.Services
{
    public class CyvaTroVersion : ICyvaTroVersion
    {
        public bool TryParse(string input, out Version result)
        {
            result = null;
            Version version;
            var parsed = Version.TryParse(input.Split(' ')[0], out version);
            if (parsed) {
                result = version;   
            }
            return parsed;
        }
    }
}
