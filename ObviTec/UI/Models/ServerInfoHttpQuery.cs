/*
 * An HTTP query type whose only override points it at the relative path api/info.
 */
using ObviTec.UI.Models;
using ObviTec.Data.Models;

namespace ObviTec.UI.Models
{
    public class ServerInfoHttpQuery : HttpQueryBase
    {
        public override string Query
        {
            get
            {
                return "api/info";
            }
        }
    }
}
