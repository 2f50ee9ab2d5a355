/*
 * An HTTP query type whose only override points it at the relative path api/options.
 */
using ObviTec.UI.Models;
using ObviTec.Data.Models;

namespace ObviTec.UI.Models
{
    public class ServerOptionsHttpQuery : HttpQueryBase
    {
        public override string Query
        {
            get
            {
                return "api/options";
            }
        }
    }
}
