/*
 * Declares parsing a string into a Version, with success reported as a bool.
 */
using System;

namespace ObviTec.Services
{
    public interface ICyvaTroVersion
    {
        bool TryParse(string input, out Version result);
    }
}
